/*
 * Replaces the attached Text with the localised string stored under _key in the database's
 * Languages table. This happens only when Initialize is called. An empty key or a key that is not
 * in the table logs an error and leaves the text unchanged.
 */
using Assets.Content.Scripts.System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Content.Scripts.Core.UI
{
    [RequireComponent(typeof (Text))]
    public class LocalisationController : MonoBehaviour
    {
        [SerializeField] private string _key;

        private Text _text;

        public void Initialize()
        {
            if (!string.IsNullOrEmpty(_key))
            {
                _text = GetComponent<Text>();

                if (ApplicationController.Instance.DataBaseHolder.Languages.ContainsKey(_key))
                {
                    _text.text = ApplicationController.Instance.DataBaseHolder.Languages[_key];
                }
                else
                {
                    Debug.LogError(string.Format("[{0}][Initialize]Key - '{1}' not contains!", GetType().Name, _key));
                }
            }
            else
            {
                Debug.LogError(string.Format("[{0}][Initialize]Key is Empty!", GetType().Name));
            }
        }
    }
}
