/*
 * Declares an empty MonoBehaviour component with no fields, state or behaviour.
 */
using UnityEngine;

class FlurryAdsAnchor : MonoBehaviour
{
}
