/*
 * Shows or hides one light sprite linked to an item.
 */
using UnityEngine;

public class mg_109_item : MonoBehaviour {

    [SerializeField]
    private Sprite m_light;
	public void ShowLight()
    {
        m_light.Show();
    }
    public void HideLight()
    {
        m_light.Hide();
    }

}
