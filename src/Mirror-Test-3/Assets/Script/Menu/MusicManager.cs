using UnityEngine;

public class MusicManager : MonoBehaviour
{
    //create singleton instance
    //Declarations
    public AudioSource MusicPlayer;
    public AudioClip Music; //if we don't manually assign in the editor, we have to define the music in the inspector with a public;

    private void Awake()
    {
        // The tag search includes this object, so a count above 1 means an earlier music object
        // already exists.
        GameObject[] audioplayer = GameObject.FindGameObjectsWithTag("Music"); //we detect if there are more than one music object (tag)

        //if there are more than 1 music source, we delete this one so the music doesn't play twice.
        if (audioplayer.Length > 1)
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject); //if only one music object, we don't destroy and it's OK.
    }

    void Start()
    {
        //we detect if there is a music
        if (Music != null)
        {
            // A surviving player that is already playing keeps its current clip.
            if (!MusicPlayer.isPlaying)
            {
                MusicPlayer.clip = Music; //we only change the clip when it is not playing already
                MusicPlayer.Play(); //finally we launch the music
            }
        }
    }

    public void PlayMusic(AudioClip Music)
    {
        // Passing the clip already loaded does not restart it, so music keeps playing across
        // scenes.
        if (MusicPlayer.clip != Music)
        {
            MusicPlayer.clip = Music;
            MusicPlayer.Play();
        }
    }
}
