// Stand-in for tk2dUIToggleButtonGroup (2D Toolkit, not available here): the group keeps which button is selected.
using UnityEngine;

public class tk2dUIToggleButtonGroup : MonoBehaviour
{
    public int SelectedIndex { get; set; }
}
