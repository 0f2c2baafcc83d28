using System.Collections.Generic;
using UnityEngine;

public class Quest_Manager : MonoBehaviour
{
    public void EventListener(EventClass e)
    {
    }
}
