/*
 * Empty component with no fields or methods, so it adds no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeFont : MonoBehaviour
{

}
