/*
 * Turns fog on or off by activating or deactivating its own GameObject.
 */
using UnityEngine;

public class Fog_Control : MonoBehaviour {

    private void OnEnable()   {
        
    }

    private void OnDisable()   {
    
    }

    public void EnableFog(bool on = true) {
        gameObject.SetActive(on);
    }

    
}
