/*
 * Component with no members apart from a private, empty constructor.
 */
using UnityEngine; 

public class GatesPatternManager : MonoBehaviour 
{
    private GatesPatternManager()
    {
    }
}
