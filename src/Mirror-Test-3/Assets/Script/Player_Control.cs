/*
 * Networked player avatar. The owning client moves the player left or right with the horizontal
 * axis, flips the body to face the move and toggles the Idle and Walk animator bools. A character
 * choice goes through a server command that range-checks the index, broadcasts an RPC that
 * relabels each limb's SpriteResolver on every client, then stores the index in a SyncVar. On
 * Start each player asks the server to re-broadcast every known player's stored index. Static
 * helpers find Player-tagged objects and this machine's IPv4 address.
 */
using Mirror;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Net;
using System.Net.Sockets;

public class Player_Control : NetworkBehaviour
{
    //[Player Selection]
    public GameObject Player_Body;       //Possède les sprites accordé à son Character_ModelSO
    /// <summary>
    /// Written only in Cmd_ChangeCharacterGameObject on the server; Mirror syncs it to clients,
    /// where Start reads it to re-request each look.
    /// </summary>
    [SyncVar] public int Player_Body_Model_Number; //Model similaire au référence noté dans la variable correspondante

    [SerializeField] Data_DatabaseCharacters Data; //La liste des personnages récupéré du dossier (asset + scriptable object)

    //[Player Movements]
    Animator _Animator;
    string Animation_CurrentState;    //Nom de l'animation en cours
    /// <summary>
    /// Divided by 10 once in Start, so an inspector value of 50 moves 5 units per second.
    /// </summary>
    [SerializeField] float MoveSpeed; //Vitesse de déplacement

    ///FUNCTIONS///

    void Start()
    {
        // Player_Body must carry the Animator whose bool parameters are named Idle and Walk.
        _Animator = Player_Body.GetComponent<Animator>();

        MoveSpeed /= 10; //Pour obtenir une vitesse cohérente (par défaut elle est trop rapide)

        // Calling the command on objects this client doesn't own works because it has
        // requiresAuthority = false; with n players each Start sends n commands.
        foreach (GameObject Player in AllPlayersOnNetwork())
        {
            Player.GetComponent<Player_Control>().Cmd_ChangeCharacterGameObject(Player.GetComponent<Player_Control>().Player_Body_Model_Number);
        }
    }

    void Update()
    {
        // Input drives only the owning client's copy.
        if (!isLocalPlayer) return;  //if not def in network player = interupt

        // Only the sign of the axis matters, so partial analog input still moves at full
        // MoveSpeed.
        if (Input.GetAxis("Horizontal") == 0)
        {
            ChangeAnimationState("Idle");
        }

        if (Input.GetAxis("Horizontal") < 0) //WASD
        {
            transform.Translate(Vector2.left * MoveSpeed * Time.deltaTime);
            ChangeAnimationState("Walk");
            FlipBody("left");
        }
        else if (Input.GetAxis("Horizontal") > 0) //WASD
        {
            transform.Translate(Vector2.right * MoveSpeed * Time.deltaTime);
            ChangeAnimationState("Walk");
            FlipBody("right");
        }
    }

    /// <summary>
    /// Mirrors the body by negating localScale.x: left and right flip only when it faces the other
    /// way, while "auto" always toggles.
    /// </summary>
    void FlipBody(string Direction)
    {
        if (Direction == "left")
        {
            if (Player_Body.transform.localScale.x > 0) Player_Body.transform.localScale = new Vector2(Player_Body.transform.localScale.x * -1, Player_Body.transform.localScale.y);
        }

        if (Direction == "right")
        {
            if (Player_Body.transform.localScale.x < 0) Player_Body.transform.localScale = new Vector2(Player_Body.transform.localScale.x * -1, Player_Body.transform.localScale.y);
        }

        if (Direction == "auto")
        {
            Player_Body.transform.localScale = new Vector2(Player_Body.transform.localScale.x * -1, Player_Body.transform.localScale.y);
        }
    }

    void ChangeAnimationState(string Animation_State)
    {
        // Repeats are skipped, and the previous state's bool is cleared before the new one is set,
        // so one of Idle and Walk is true at a time.
        if (Animation_CurrentState == Animation_State) return;

        _Animator.SetBool(Animation_CurrentState, false);

        _Animator.SetBool(Animation_State, true);

        Animation_CurrentState = Animation_State;   
    }

    #region Network Communication

    /// NETWORKED TRANSMISSION

    [Command(requiresAuthority = false)] //cmd dit : client to server (server gère le client)
    public void Cmd_ChangeCharacterGameObject(int NewModelCharacterNumber)
    {
        // Out-of-range indexes are dropped on the server before anything is broadcast or stored,
        // e.g. with 3 characters only 0 to 2 pass.
        if (NewModelCharacterNumber < 0 || NewModelCharacterNumber >= Data.DatabaseCharacter.Length) return;

        Rpc_ChangeCharacterGameObject(NewModelCharacterNumber);

        Player_Body_Model_Number = NewModelCharacterNumber;
    }

    [ClientRpc] //rpc dit : server to all players (server parle à tous et compile les données)
    public void Rpc_ChangeCharacterGameObject(int NewModelCharacterNumber)
    {
        // Checked again against each client's own Data asset before indexing it.
        if (NewModelCharacterNumber < 0 || NewModelCharacterNumber >= Data.DatabaseCharacter.Length) return;

        //[Avatar]
        Transform Body = transform.Find("Body");
        // The limb paths below are fixed child names under Body/[BODY] on this player object.
        Transform BodyMainSprite = Body.transform.Find("[BODY]");

        Data_Character[] DatabaseLocal = Data.DatabaseCharacter; //Récupère les données

        print( gameObject.name + "Index de Database " + NewModelCharacterNumber);
        print(Data.DatabaseCharacter.Length);
        print(Data.DatabaseCharacter[NewModelCharacterNumber]);

        //Avatar //Attribue les sprites souhaités

        BodyMainSprite.GetComponent<UnityEngine.Experimental.U2D.Animation.SpriteResolver>().SetCategoryAndLabel(Body.transform.Find("[BODY]").GetComponent<UnityEngine.Experimental.U2D.Animation.SpriteResolver>().GetCategory(), DatabaseLocal[NewModelCharacterNumber]._Body);

        BodyMainSprite.Find("body down/body chest/neck/[HEAD]").GetComponent<UnityEngine.Experimental.U2D.Animation.SpriteResolver>().SetCategoryAndLabel(BodyMainSprite.Find("body down/body chest/neck/[HEAD]").GetComponent<UnityEngine.Experimental.U2D.Animation.SpriteResolver>().GetCategory(), DatabaseLocal[NewModelCharacterNumber]._Head);

        BodyMainSprite.Find("body down/body chest/[LEFT ARM]").GetComponent<UnityEngine.Experimental.U2D.Animation.SpriteResolver>().SetCategoryAndLabel(BodyMainSprite.Find("body down/body chest/[LEFT ARM]").GetComponent<UnityEngine.Experimental.U2D.Animation.SpriteResolver>().GetCategory(), DatabaseLocal[NewModelCharacterNumber]._LeftArm);

        BodyMainSprite.Find("body down/body chest/[RIGHT ARM]").GetComponent<UnityEngine.Experimental.U2D.Animation.SpriteResolver>().SetCategoryAndLabel(BodyMainSprite.Find("body down/body chest/[RIGHT ARM]").GetComponent<UnityEngine.Experimental.U2D.Animation.SpriteResolver>().GetCategory(), DatabaseLocal[NewModelCharacterNumber]._RightArm);

        BodyMainSprite.Find("body down/[LEFT LEG]").GetComponent<UnityEngine.Experimental.U2D.Animation.SpriteResolver>().SetCategoryAndLabel(BodyMainSprite.Find("body down/[LEFT LEG]").GetComponent<UnityEngine.Experimental.U2D.Animation.SpriteResolver>().GetCategory(), DatabaseLocal[NewModelCharacterNumber]._LeftLeg);

        BodyMainSprite.Find("body down/[RIGHT LEG]").GetComponent<UnityEngine.Experimental.U2D.Animation.SpriteResolver>().SetCategoryAndLabel(BodyMainSprite.Find("body down/[RIGHT LEG]").GetComponent<UnityEngine.Experimental.U2D.Animation.SpriteResolver>().GetCategory(), DatabaseLocal[NewModelCharacterNumber]._RightLeg);
    }

    #endregion

    #region FINDERS

    /// <summary>
    /// Returns the first IPv4 address from the DNS lookup of this host's name; IPv6 entries are
    /// skipped, and if none is IPv4 an exception is thrown.
    /// </summary>
    public static string GetLocalIPAddress()
    {
        var host = Dns.GetHostEntry(Dns.GetHostName());
        foreach (var ip in host.AddressList)
        {
            if (ip.AddressFamily == AddressFamily.InterNetwork)
            {
                return ip.ToString();
            }
        }
        throw new System.Exception("No network adapters with an IPv4 address in the system!");
    }

    /// <summary>
    /// Every Player-tagged object must have a NetworkIdentity; returns null when none is the local
    /// player.
    /// </summary>
    public static GameObject FindLocalPlayer()
    {
        GameObject[] Players = GameObject.FindGameObjectsWithTag("Player");

        foreach(var Player in Players)
        {
            if (Player.GetComponent<NetworkIdentity>().isLocalPlayer) return Player;
        }
        return null;
    }

    /// <summary>
    /// Returns the active Player-tagged objects in the loaded scenes.
    /// </summary>
    public static GameObject[] AllPlayersOnNetwork()
    {
        return GameObject.FindGameObjectsWithTag("Player");
    }

    #endregion
}
