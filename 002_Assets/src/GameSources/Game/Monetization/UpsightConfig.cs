/*
 * On Awake, initializes Upsight with the Android token, secret and project number entered in the
 * inspector.
 */
using UnityEngine;

public class UpsightConfig : MonoBehaviour
{
	public string androidAppToken;
	public string androidAppSecret;
	public string gcmProjectNumber;

	public string iosAppToken;
	public string iosAppSecret;

    void Awake()
	{
        Upsight.init(this.androidAppToken, this.androidAppSecret, this.gcmProjectNumber);

    }

}
