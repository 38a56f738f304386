/*
 * Runs the character-selection menu. Start clones the first slot so there is one slot per database
 * entry and puts each character's head sprite in its slot. Clicking a slot starts a coroutine that
 * turns the candle light off, writes the character's text, waits Timer seconds, swaps the
 * preview's limb sprites, then turns the light back on. The slot's sibling index is the chosen
 * model number; it stays in ModelNumber until confirming sends it to the local player's server
 * command.
 */
using Mirror;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Menu_CharacterSelection : MonoBehaviour
{
    [Header("Required GameObjects")]
    public GameObject Slots;
    public Text _Text;

    [Header("GameObjects")]
    public GameObject PlayerPreviewGameObject;

    //Light's
    public GameObject Candle;
    public Text IpDebug;

    /// Values ///

    [Header("Others")]
    public float Timer;
    /// <summary>
    /// Filled from Data in UpdateCharacterData; ChangePreviewCharacter reads it, so previews need
    /// Start to have run.
    /// </summary>
    Data_Character[] Characters;
    public Data_DatabaseCharacters Data;
    /// <summary>
    /// Index of the last clicked slot; it stays 0 until a click, so confirming without a choice
    /// sends character 0.
    /// </summary>
    int ModelNumber;

    /// FUNCTIONS ///

    public void Start()
    {
        UpdateCharacterData();

        IpDebug.text = "Ton adresse IP est: " + Player_Control.GetLocalIPAddress();
    }

    void UpdateCharacterData()
    {
        Characters = Data.DatabaseCharacter;

        //Instancie des slots
        for (int i = 0; i < Characters.Length - 1; i++)
        {
            Instantiate(Slots.transform.GetChild(0), Slots.transform);
        }


        for (int i = 0; i < Slots.transform.childCount; i++)
        {
            // Stops when there are more slots than characters, e.g. with an empty database nothing
            // is filled.
            if (i >= Characters.Length) break;

            if (Characters[i].HeadSprite == null) Debug.LogError("Il faut remplir Character[] !");

            Transform Slot = Slots.transform.GetChild(i);

            // The slot's first child carries the Image that shows the head.
            Slot.GetChild(0).GetComponent<Image>().sprite = Characters[i].HeadSprite;
        }
    }

    public void SelectCharacter(GameObject SlotReference)
    {
        StartCoroutine( ChangeCharacter(SlotReference, Timer));
    }

    public IEnumerator ChangeCharacter(GameObject SlotReference, float Seconds)
    {
        // Slot order must match database order, because the slot's position among its siblings is
        // used as the character index.
        Data_Character SelectedCharacter = Data.DatabaseCharacter[SlotReference.transform.GetSiblingIndex()];

        ModelNumber = SlotReference.transform.GetSiblingIndex();

        Candle.GetComponentInChildren<Animator>().Play("Light turn off");

        string s = "\n";
        // ToUpper applies to the whole text, labels and character strings alike.
        _Text.text = (
            "TITRE: " + SelectedCharacter.Role + s 
            + "NOM: " + SelectedCharacter.Name + s + s
            + "BONUS: " + SelectedCharacter.Bonus + s 
            + "-----" + s
            + "MALUS: " + SelectedCharacter.Malus).ToUpper();

        // The preview reads ModelNumber after the wait, so if another slot is clicked meanwhile,
        // every pending coroutine shows the latest choice.
        yield return new WaitForSeconds(Seconds);

        ChangePreviewCharacter(ModelNumber);

        Candle.GetComponentInChildren<Animator>().Play("Light turn on");
    }

    public void ConfirmSelectedCharacter()
    {
        // Needs a connected local player, because FindLocalPlayer returns null when no
        // Player-tagged object is local.
        Player_Control.FindLocalPlayer().GetComponent<Player_Control>().Cmd_ChangeCharacterGameObject(ModelNumber);
    }

    public void ChangePreviewCharacter(int NewModelCharacterNumber)
    {
        // Each limb keeps its current category and only its label changes, so the preview's sprite
        // library must hold every character's labels under fixed child paths below [BODY].
        GameObject Body = PlayerPreviewGameObject.transform.Find("[BODY]").gameObject;

        Body.GetComponent<UnityEngine.Experimental.U2D.Animation.SpriteResolver>().SetCategoryAndLabel(Body.GetComponent<UnityEngine.Experimental.U2D.Animation.SpriteResolver>().GetCategory(), Characters[NewModelCharacterNumber]._Body);

        Body.transform.Find("body down/body chest/neck/[HEAD]").GetComponent<UnityEngine.Experimental.U2D.Animation.SpriteResolver>().SetCategoryAndLabel(Body.transform.Find("body down/body chest/neck/[HEAD]").GetComponent<UnityEngine.Experimental.U2D.Animation.SpriteResolver>().GetCategory(), Characters[NewModelCharacterNumber]._Head);

        Body.transform.Find("body down/body chest/[LEFT ARM]").GetComponent<UnityEngine.Experimental.U2D.Animation.SpriteResolver>().SetCategoryAndLabel(Body.transform.Find("body down/body chest/[LEFT ARM]").GetComponent<UnityEngine.Experimental.U2D.Animation.SpriteResolver>().GetCategory(), Characters[NewModelCharacterNumber]._LeftArm);

        Body.transform.Find("body down/body chest/[RIGHT ARM]").GetComponent<UnityEngine.Experimental.U2D.Animation.SpriteResolver>().SetCategoryAndLabel(Body.transform.Find("body down/body chest/[RIGHT ARM]").GetComponent<UnityEngine.Experimental.U2D.Animation.SpriteResolver>().GetCategory(), Characters[NewModelCharacterNumber]._RightArm);

        Body.transform.Find("body down/[LEFT LEG]").GetComponent<UnityEngine.Experimental.U2D.Animation.SpriteResolver>().SetCategoryAndLabel(Body.transform.Find("body down/[LEFT LEG]").GetComponent<UnityEngine.Experimental.U2D.Animation.SpriteResolver>().GetCategory(), Characters[NewModelCharacterNumber]._LeftLeg);

        Body.transform.Find("body down/[RIGHT LEG]").GetComponent<UnityEngine.Experimental.U2D.Animation.SpriteResolver>().SetCategoryAndLabel(Body.transform.Find("body down/[RIGHT LEG]").GetComponent<UnityEngine.Experimental.U2D.Animation.SpriteResolver>().GetCategory(), Characters[NewModelCharacterNumber]._RightLeg);
    }
}
