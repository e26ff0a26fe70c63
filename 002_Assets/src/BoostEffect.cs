using UnityEngine;

public class BoostEffect : MonoBehaviour
{
}
