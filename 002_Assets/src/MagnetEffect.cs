using UnityEngine;

public class MagnetEffect : MonoBehaviour
{
}
