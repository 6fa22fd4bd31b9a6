/*
 * Gives a screen an inspector-set Id that OldUIController.ShowScreen compares.
 */
using UnityEngine;

public class UIScreen : MonoBehaviour
{
    [SerializeField]
    private int _id;

    public int Id
    {
        get { return _id; }
    }
}
