// Stand-in for the Mirror networking library: a plain replacement, written from the scripts' calls.
// No transport: no socket is opened and no address dialled. Starting spawns the local player in
// this process, and a command or an RPC runs in place, as it does on a host.
using System;
using UnityEngine;

namespace Mirror
{
    public enum NetworkManagerMode { Offline, ClientOnly, Host }

    public class NetworkManager : MonoBehaviour
    {
        public string networkAddress = "localhost";
        public GameObject playerPrefab;
        public NetworkManagerMode mode;

        public void StartHost()
        {
            mode = NetworkManagerMode.Host;
            SpawnLocalPlayer();
        }

        public void StartClient()
        {
            mode = NetworkManagerMode.ClientOnly;
            // Spawns the player at once without connecting, unlike Mirror, where the server spawns
            // it after connecting.
            SpawnLocalPlayer();
        }

        //Crée le joueur local à partir du prefab, comme le moteur le fait pour un nouvel objet
        void SpawnLocalPlayer()
        {
            GameObject player = Instantiate(playerPrefab);
            player.GetComponent<NetworkIdentity>().isLocalPlayer = true;
            player.SetActive(true);
            player.SendMessage("Start");
        }
    }

    public class NetworkIdentity : Behaviour
    {
        public bool isLocalPlayer { get; internal set; }
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        public bool isLocalPlayer => GetComponent<NetworkIdentity>().isLocalPlayer;
    }

    public class SyncVar : Attribute { }

    public class Command : Attribute
    {
        public bool requiresAuthority = true; //false: tout client peut l'envoyer, même sur un objet qu'il ne possède pas
    }

    public class ClientRpc : Attribute { }
}
