/*
 * Empty NetworkBehaviour with no members; it adds no behaviour.
 */
using Mirror;
using UnityEngine;
using UnityEngine.SceneManagement;


public class Server_Control : NetworkBehaviour
{
}
