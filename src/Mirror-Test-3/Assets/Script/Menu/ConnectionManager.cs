/*
 * Starts Mirror networking from menu buttons: Awake finds the scene object named NetworkManager,
 * then Hosting starts a host, or Connecting starts a client at a chosen address.
 */
using UnityEngine.UI;
using UnityEngine;
using Mirror;
using UnityEngine.SceneManagement;

public class ConnectionManager : NetworkBehaviour
{
    [SerializeField] private NetworkManager networkManager;
    [SerializeField] private string IpAdress;
    public Text InputIpAdressField;

    public void Awake()
    {
        networkManager = GameObject.Find("NetworkManager").GetComponent<NetworkManager>();
        if (networkManager == null) Debug.LogError("Il faut assigner un networkManager à Connection Manager");
    }

    public void Hosting()
    {
        networkManager.StartHost();
    }

    public void Connecting(bool NeedIpAdress)
    {
        if (NeedIpAdress) GetIpAdress();

        // Connecting(false) keeps the inspector value of IpAdress, and a null or empty address
        // falls back to localhost.
        if(IpAdress == null || IpAdress == "")networkManager.networkAddress = "localhost";
        else networkManager.networkAddress = IpAdress; 

        networkManager.StartClient();
    }

    private void GetIpAdress()
    {
        IpAdress = InputIpAdressField.text;
    }
}
