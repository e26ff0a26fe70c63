using UnityEngine;

/// <summary>
/// A friend's tombstone, standing where the friend's best run ended: their id, name and picture.
/// </summary>
public class Tomb : MonoBehaviour
{
    private string m_sID = string.Empty;
    private string m_sName = string.Empty;

    public string ID
    {
        get { return m_sID; }
        set { m_sID = value; }
    }

    public string Name
    {
        get { return m_sName; }
        set { m_sName = value; }
    }

    /// <summary>
    /// Shows the friend's picture on the tomb's renderer.
    /// </summary>
    public void SetPictureMaterial(Material a_rPictureMaterial)
    {
        Renderer pictureRenderer = GetComponentInChildren<Renderer>();
        if (pictureRenderer != null && a_rPictureMaterial != null)
        {
            pictureRenderer.material = a_rPictureMaterial;
        }
    }
}
