using System.Collections.Generic;
using UnityEngine;

public class Skillbutton_Control : MonoBehaviour
{

}
