// Joue le rôle du moteur Unity pour les scripts: construit la scène du menu en code, fait les appels
// que Unity ferait, et change chaque ligne tapée en clic ou en touche.
using System;
using System.Linq;
using System.Reflection;
using Mirror;
using UnityEngine;
using UnityEngine.Experimental.U2D.Animation;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Each command-line argument becomes one character, written as Name/Role/Bonus/Malus; with no
// argument the database is empty.
var scene = new MenuScene(MenuScene.Characters(args));
Console.WriteLine(scene.Menu.IpDebug.text);
// Lists the slots as the menu left them after Start; each slot's first child holds the Image,
// whose sprite is named after the character's Name.
for (int i = 0; i < scene.Menu.Slots.transform.childCount; i++)
{
    Console.WriteLine("Slot " + i + ": " + scene.Menu.Slots.transform.GetChild(i).GetChild(0).GetComponent<Image>().sprite.name);
}

string line;
// ReadLine returns null at end of input, which ends the loop; each line is echoed, so piped input
// reads like a transcript.
while ((line = Console.ReadLine()) != null)
{
    Console.WriteLine("> " + line);
    // Splits at the first space only, so the argument keeps its spaces: "music Boss theme" gives
    // ["music", "Boss theme"]. An empty line gives [""], which matches no case.
    string[] words = line.Trim().Split(' ', 2);
    try
    {
        switch (words[0])
        {
            case "host": scene.Connection.Hosting(); break;
            case "join":
                // A bare "join" puts an empty string in the field; the tests expect the address to
                // stay localhost then.
                scene.Connection.InputIpAdressField.text = words.Length > 1 ? words[1] : "";
                scene.Connection.Connecting(true);
                break;
            // "select 1" picks the second slot; a missing, non-numeric or too large index throws
            // and lands in the catch below.
            case "select": scene.Menu.SelectCharacter(scene.Menu.Slots.transform.GetChild(int.Parse(words[1])).gameObject); break;
            case "confirm": scene.Menu.ConfirmSelectedCharacter(); break;
            // These run one frame each with the Horizontal axis at -1, 1 or 0.
            case "left": scene.Frame(-1); break;
            case "right": scene.Frame(1); break;
            case "stop": scene.Frame(0); break;
            // "music" alone throws on words[1] and is caught below.
            case "music": scene.Music.PlayMusic(new AudioClip { name = words[1] }); break;
        }
    }
    catch (Exception e)
    {
        Debug.LogError(e); //Comme la console de Unity: on affiche et on continue
    }

    // The state below is printed after every line, even after an unknown or failed command.
    Console.WriteLine("Réseau: " + scene.NetworkManager.mode + " (" + scene.NetworkManager.networkAddress + ")");
    // The text stays null until a character is selected, so ?. is needed to keep this line from
    // throwing.
    Console.WriteLine("Menu: " + scene.Menu._Text.text?.Replace("\n", " | "));
    // The Animator sits on the Candle's Light child, so it is reached through
    // GetComponentInChildren; its state is null until something plays.
    Console.WriteLine("Bougie: " + scene.Menu.Candle.GetComponentInChildren<Animator>().state);
    Console.WriteLine("Aperçu: " + string.Join(", ", MenuScene.Labels(scene.Menu.PlayerPreviewGameObject)));
    foreach (GameObject player in Player_Control.AllPlayersOnNetwork())
    {
        var control = player.GetComponent<Player_Control>();
        var animator = control.Player_Body.GetComponent<Animator>();
        // A negative localScale.x on the body means facing left; Walk is tested before Idle, so a
        // body with both set shows Walk.
        Console.WriteLine("Joueur: modèle " + control.Player_Body_Model_Number + " (" + string.Join(", ", MenuScene.Labels(control.Player_Body)) + "), x " + player.transform.position.x.ToString("0.###")
            + ", face " + (control.Player_Body.transform.localScale.x < 0 ? "gauche" : "droite")
            + (animator.GetBool("Walk") ? ", Walk" : animator.GetBool("Idle") ? ", Idle" : ""));
    }
    Console.WriteLine("Musique: " + scene.Music.MusicPlayer.clip?.name + (scene.Music.MusicPlayer.isPlaying ? " (joue)" : " (arrêtée)"));
}

//La scène "Menu", avec les noms que les scripts cherchent
public class MenuScene
{
    public NetworkManager NetworkManager;
    public ConnectionManager Connection;
    public Menu_CharacterSelection Menu;
    public MusicManager Music;

    //Les six parties, dans l'ordre de Data_Character (null: [BODY] lui-même)
    static readonly string[] Parts = { "body down/body chest/neck/[HEAD]", null, "body down/body chest/[LEFT ARM]", "body down/body chest/[RIGHT ARM]", "body down/[LEFT LEG]", "body down/[RIGHT LEG]" };

    //Un personnage par argument: Name/Role/Bonus/Malus
    public static Data_DatabaseCharacters Characters(string[] arguments)
    {
        // An argument with fewer than four slash-separated fields throws IndexOutOfRangeException;
        // fields after the fourth are ignored, so "A/B/C/D/E" gives Malus "D".
        var data = ScriptableObject.CreateInstance<Data_DatabaseCharacters>();
        data.DatabaseCharacter = arguments.Select(argument =>
        {
            string[] fields = argument.Split('/');
            var character = ScriptableObject.CreateInstance<Data_Character>();
            character.Name = fields[0];
            character.Role = fields[1];
            character.Bonus = fields[2];
            character.Malus = fields[3];
            character.HeadSprite = new Sprite { name = fields[0] };
            // Each label is the Name plus the part, e.g. "Witch head"; Labels reads them back in
            // the order of Parts, which lets the tests compare a dressed body with a character.
            character._Head = fields[0] + " head";
            character._Body = fields[0] + " body";
            character._LeftArm = fields[0] + " left arm";
            character._RightArm = fields[0] + " right arm";
            character._LeftLeg = fields[0] + " left leg";
            character._RightLeg = fields[0] + " right leg";
            return character;
        }).ToArray();
        return data;
    }

    public MenuScene(Data_DatabaseCharacters data)
    {
        // With the stub scene manager this drops every GameObject not kept by DontDestroyOnLoad,
        // so each new MenuScene starts from an empty scene apart from kept objects.
        SceneManager.LoadScene("Menu");

        // The prefab stays inactive, so the stub's Find and FindGameObjectsWithTag never return
        // it; spawning copies it and activates the copy.
        var player = new GameObject("Player") { tag = "Player" };
        player.SetActive(false);
        // Needed before spawning: the stub's spawn and isLocalPlayer both read the
        // NetworkIdentity.
        player.AddComponent<NetworkIdentity>();
        var control = player.AddComponent<Player_Control>();
        control.Player_Body = Child("Body", player.transform).gameObject;
        control.Player_Body.AddComponent<Animator>();
        Body(control.Player_Body.transform);
        //Comme le sérialiseur de Unity remplit les champs privés
        typeof(Player_Control).GetField("Data", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(control, data);
        typeof(Player_Control).GetField("MoveSpeed", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(control, 30f);
        NetworkManager = Add<NetworkManager>("NetworkManager");
        NetworkManager.playerPrefab = player;

        Connection = Add<ConnectionManager>("ConnectionManager");
        Connection.InputIpAdressField = Add<Text>("IP field");
        // Awake is called by hand, since no engine calls it here.
        Connection.Awake();

        Menu = Add<Menu_CharacterSelection>("Menu");
        Menu.Data = data;
        Menu.Slots = new GameObject("Slots");
        // A single template slot whose first child holds the Image; the slot listing and the tests
        // read GetChild(i).GetChild(0).
        Child("Head", Child("Slot", Menu.Slots.transform)).gameObject.AddComponent<Image>();
        Menu._Text = Add<Text>("Text");
        Menu.IpDebug = Add<Text>("IpDebug");
        Menu.Candle = new GameObject("Candle");
        Child("Light", Menu.Candle.transform).gameObject.AddComponent<Animator>();
        Menu.PlayerPreviewGameObject = new GameObject("Preview");
        Body(Menu.PlayerPreviewGameObject.transform);
        Menu.Timer = 0.01f;
        // Start runs only after every field above is assigned.
        Menu.Start();

        var music = Add<MusicManager>("Music");
        music.gameObject.tag = "Music";
        music.MusicPlayer = music.gameObject.AddComponent<AudioSource>();
        music.Music = new AudioClip { name = "Menu theme" };
        // SendMessage reaches private Awake and Start too, on every component of the object.
        music.gameObject.SendMessage("Awake");
        music.gameObject.SendMessage("Start");
        // Found by tag instead of taking music: when a second scene is built, the tests expect the
        // MusicManager kept from the first to be the only tagged Music object and the one returned
        // here.
        Music = GameObject.FindGameObjectsWithTag("Music")[0].GetComponent<MusicManager>();
    }

    //Une image: l'axe Horizontal, puis Update sur chaque joueur
    public void Frame(float horizontal)
    {
        // The axis is set before the updates, so GetAxis inside Update reads it; it keeps that
        // value until the next Frame.
        Input.axes["Horizontal"] = horizontal;
        foreach (GameObject player in Player_Control.AllPlayersOnNetwork()) player.SendMessage("Update");
    }

    public static string[] Labels(GameObject holder)
    {
        Transform body = holder.transform.Find("[BODY]");
        // A null path stands for [BODY] itself; a missing part makes Find return null and
        // GetComponent throw. For Witch this gives Witch head, Witch body, Witch left arm and so
        // on.
        return Parts.Select(path => (path == null ? body : body.Find(path)).GetComponent<SpriteResolver>().GetLabel()).ToArray();
    }

    static T Add<T>(string name) where T : Component, new() => new GameObject(name).AddComponent<T>();

    static Transform Child(string name, Transform parent)
    {
        Transform child = new GameObject(name).transform;
        child.SetParent(parent);
        return child;
    }

    //Le corps: chaque partie avec son SpriteResolver
    static void Body(Transform holder)
    {
        // Builds [BODY]/body down/body chest, then neck and head and both arms under the chest and
        // both legs under body down, matching the paths in Parts.
        Transform down = Part("body down", Part("[BODY]", holder));
        Transform chest = Part("body chest", down);
        Part("[HEAD]", Part("neck", chest));
        Part("[LEFT ARM]", chest);
        Part("[RIGHT ARM]", chest);
        Part("[LEFT LEG]", down);
        Part("[RIGHT LEG]", down);
    }

    static Transform Part(string name, Transform parent)
    {
        Transform part = Child(name, parent);
        // Intermediate nodes such as body down also get a SpriteResolver; Labels only reads the
        // six named parts.
        part.gameObject.AddComponent<SpriteResolver>();
        return part;
    }
}
