/*
 * Scene changes of the older game layer. GoToLoadingScene logs the player in, fills GameData and
 * ProfileInfo, tells the waiting services that the data has come and loads the hangar. There is no
 * game server here: logging in reads the profile kept on this machine and the data comes from the
 * shipped files. LoadScene enters a battle map: it connects to Photon when not connected, creates a
 * room when not in one, and then loads the map's scene.
 */
using System.Collections;
using RENRELOR;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Loading
{
    public static void GoToLoadingScene()
    {
        ProfileInfo.Load();

        GameData.Load();

        GameData.ServerDataReceived = true;

        GameData.Instance.SendSummaryData();

        StaticContainer.UI.Reaction(Message.VersionMatches, true);

        SceneManager.LoadSceneAsync(StaticContainer.SceneManager.HangarMap.Path);

        Dispatcher.Send(EventId.ServerDataReceived);
    }

    public static void LoadScene(string map)
    {
        GameData.Instance.StartCoroutine(EnterRoomAndLoad(map));
    }

    private static IEnumerator EnterRoomAndLoad(string map)
    {
        if (!PhotonNetwork.connected)
        {
            PhotonNetwork.ConnectUsingSettings(StaticContainer.GameManager.PhotonRoomVersion);
        }

        while (!PhotonNetwork.connected)
        {
            yield return null;
        }

        if (!PhotonNetwork.inRoom)
        {
            PhotonNetwork.CreateRoom(null, new RoomOptions(), TypedLobby.Default);
        }

        while (!PhotonNetwork.inRoom)
        {
            yield return null;
        }

        SceneManager.LoadSceneAsync(map);
    }
}
