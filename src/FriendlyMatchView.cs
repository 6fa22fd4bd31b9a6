/*
 * Serializable holder for two UI Text references assigned in the Unity inspector.
 */
using System;
using UnityEngine.UI;

[Serializable]
public class FriendlyMatchView
{
    [UnityEngine.SerializeField]
    private Text _tempField;
    [UnityEngine.SerializeField]
    private Text _temp_Field;
}
