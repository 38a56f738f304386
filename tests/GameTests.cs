// Un test par action du jeu, sur la scène que construit example/ (une seule liste statique: une seule classe)
using System.Linq;
using Mirror;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test builds its own MenuScene, whose LoadScene clears every object not kept from earlier
/// tests; xUnit runs the tests of one class one after another, so none share the static scene list
/// at the same time.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Three characters, so valid model numbers are 0 (Knight), 1 (Witch) and 2 (Rogue).
    /// </summary>
    static readonly Data_DatabaseCharacters Data = MenuScene.Characters(new[] { "Knight/Guard/Strong arms/Slow legs", "Witch/Healer/Heals others/Weak body", "Rogue/Thief/Quick hands/Loud steps" });

    /// <summary>
    /// Same order as MenuScene.Parts, so the array compares directly with Labels.
    /// </summary>
    static string[] LabelsOf(int number)
    {
        Data_Character c = Data.DatabaseCharacter[number];
        return new[] { c._Head, c._Body, c._LeftArm, c._RightArm, c._LeftLeg, c._RightLeg };
    }

    static GameObject Slot(MenuScene scene, int number) => scene.Menu.Slots.transform.GetChild(number).gameObject;

    [Fact]
    public void HostSpawnsTheLocalPlayerAsCharacterZero()
    {
        var scene = new MenuScene(Data);
        scene.Connection.Hosting();

        Assert.Equal(NetworkManagerMode.Host, scene.NetworkManager.mode);
        Assert.Equal(LabelsOf(0), MenuScene.Labels(Player_Control.FindLocalPlayer().GetComponent<Player_Control>().Player_Body));
    }

    /// <summary>
    /// An empty field is expected to leave the Mirror stub's default networkAddress, localhost.
    /// </summary>
    [Theory]
    [InlineData("127.0.0.2", "127.0.0.2")]
    [InlineData("", "localhost")]
    public void JoinDialsTheTypedAddressElseLocalhost(string typed, string address)
    {
        var scene = new MenuScene(Data);
        scene.Connection.InputIpAdressField.text = typed;
        scene.Connection.Connecting(true);

        Assert.Equal(NetworkManagerMode.ClientOnly, scene.NetworkManager.mode);
        Assert.Equal(address, scene.NetworkManager.networkAddress);
    }

    [Fact]
    public void MenuStartShowsOneSlotPerCharacterAndTheIpAddress()
    {
        var scene = new MenuScene(Data);

        Assert.Equal(3, scene.Menu.Slots.transform.childCount);
        Assert.All(Enumerable.Range(0, 3), i => Assert.Same(Data.DatabaseCharacter[i].HeadSprite, Slot(scene, i).transform.GetChild(0).GetComponent<Image>().sprite));
        // Checks only that the text ends in four dot-separated numbers, whatever the address is.
        Assert.Matches(@"\d+\.\d+\.\d+\.\d+$", scene.Menu.IpDebug.text);
    }

    [Fact]
    public void SelectDescribesTheCharacterAndDressesThePreview()
    {
        var scene = new MenuScene(Data);
        scene.Menu.SelectCharacter(Slot(scene, 1));

        // Slot 1 is the Witch: role before name, both upper-cased, with bonus and malus separated
        // by a dashed line.
        Assert.Equal("TITRE: HEALER\nNOM: WITCH\n\nBONUS: HEALS OTHERS\n-----\nMALUS: WEAK BODY", scene.Menu._Text.text);
        Assert.Equal(LabelsOf(1), MenuScene.Labels(scene.Menu.PlayerPreviewGameObject));
        Assert.Equal("Light turn on", scene.Menu.Candle.GetComponentInChildren<Animator>().state);
    }

    [Fact]
    public void ConfirmDressesTheLocalPlayerAndOutOfRangeModelsChangeNothing()
    {
        var scene = new MenuScene(Data);
        scene.Connection.Hosting();
        scene.Menu.SelectCharacter(Slot(scene, 2));
        scene.Menu.ConfirmSelectedCharacter();
        var control = Player_Control.FindLocalPlayer().GetComponent<Player_Control>();
        // -1 and 3 lie just outside 0..2, so both calls must leave model 2 and its labels.
        control.Cmd_ChangeCharacterGameObject(-1);
        control.Cmd_ChangeCharacterGameObject(3);

        Assert.Equal(2, control.Player_Body_Model_Number);
        Assert.Equal(LabelsOf(2), MenuScene.Labels(control.Player_Body));
    }

    [Fact]
    public void OnlyTheLocalPlayerWalksAndFacesItsWay()
    {
        var scene = new MenuScene(Data);
        scene.Connection.Hosting();
        GameObject player = Player_Control.FindLocalPlayer();
        Transform body = player.GetComponent<Player_Control>().Player_Body.transform;
        Animator animator = body.GetComponent<Animator>();
        // A second player copied from the inactive prefab: its NetworkIdentity is not local, and
        // it is activated so it is found like a remote player; it must stay at x 0.
        GameObject other = GameObject.Instantiate(scene.NetworkManager.playerPrefab);
        other.SetActive(true);

        // Two frames at -1 move the local player left and flip the body's scale to -1.
        scene.Frame(-1);
        scene.Frame(-1);
        Assert.True(player.transform.position.x < 0);
        Assert.Equal(-1, body.localScale.x);

        float x = player.transform.position.x;
        scene.Frame(1);
        Assert.True(player.transform.position.x > x);
        Assert.Equal(1, body.localScale.x);
        Assert.True(animator.GetBool("Walk"));

        // Axis 0 switches the animator from Walk to Idle.
        scene.Frame(0);
        Assert.True(animator.GetBool("Idle"));
        Assert.False(animator.GetBool("Walk"));
        Assert.Equal(0, other.transform.position.x);
    }

    [Fact]
    public void MusicPlaysOnceThroughSceneLoadsAndSwitchesClip()
    {
        // Building the second scene keeps only objects passed to DontDestroyOnLoad, so the music
        // from the first must survive alone and keep playing.
        var first = new MenuScene(Data);
        var scene = new MenuScene(Data);

        Assert.Same(first.Music, scene.Music);
        Assert.Single(GameObject.FindGameObjectsWithTag("Music"));
        Assert.True(scene.Music.MusicPlayer.isPlaying);

        var clip = new AudioClip { name = "Boss" };
        scene.Music.PlayMusic(clip);
        Assert.Same(clip, scene.Music.MusicPlayer.clip);
    }
}
