/*
 * Data component on each draggable item: its color for win checks, the cell it currently occupies,
 * and an index that the scene overwrites in Awake.
 */
using UnityEngine;

public class mg_08_item : MonoBehaviour
{
    [SerializeField]
    Scene_08_mg_hatch.enElementType m_colorChip;

    [SerializeField]
    mg_08_cell m_cell;

    [SerializeField]
    int m_index_item;

    public Scene_08_mg_hatch.enElementType Color
    {
        get { return m_colorChip; }
        set { m_colorChip = value; }
    }

    /// <summary>
    /// Its serialized value seeds the starting cell; afterwards CheckMove and SetPos keep it
    /// current.
    /// </summary>
    public mg_08_cell cell
    {
        get { return m_cell; }
        set { m_cell = value; }
    }

    public int indexItem
    {
        get { return m_index_item;  }
        set { m_index_item = value; }
    }
}
