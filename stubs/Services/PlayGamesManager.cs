using UnityEngine;

// Stand-in for the sign-in and cloud-save service, not the service: it never signs in.
// After each sign-in attempt it reports the cloud load as finished with nothing loaded,
// so the start menu goes on with the local data.
public class PlayGamesManager : MonoBehaviour
{
    void Start()
    {
        SignIn();
    }

    public void SignIn()
    {
        Debug.Log("sign-in: not signed in");
        startManager menu = InstanceFinder.Find<startManager>();
        if (menu == null) return;

        menu.cloudSettings = null;
        menu.cloudStashData = null;
        menu.cloudPlayerData = null;
        menu.cloudPlayerDataCount = 0;
        menu.loadDataSettingsCompleted = true;
        menu.loadDataStashCompleted = true;
    }

    public void SignOut()
    {
        Debug.Log("sign-in: signed out");
    }
}
