using System.Collections.Generic;
using UnityEngine;

public class GUI_target : MonoBehaviour
{
    public void InitEnemyInfo(Enemy_Control enemy = null)
    {
    }
}
