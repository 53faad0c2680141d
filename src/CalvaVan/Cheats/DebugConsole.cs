using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace CalvaVan.Cheats
{
    /// <summary>
    /// The testers' console, kept across scenes: it keeps the game's log while it is enabled and
    /// shows a button for each command added to it.
    /// </summary>
    public class DebugConsole : MonoBehaviour
    {
        #region Fields

        private readonly StringBuilder _text = new StringBuilder();

        #endregion

        #region Properties

        /// <summary>
        /// The log kept so far, a line per message.
        /// </summary>
        public string Text
        {
            get
            {
                lock (_text)
                {
                    return _text.ToString();
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Adds a button named after the command, which runs the action when tapped.
        /// </summary>
        public void AddCommand(string name, Action action)
        {
            GameObject command = new GameObject(name);
            command.transform.SetParent(transform, false);
            command.AddComponent<Button>().onClick.AddListener(() => action());
        }

        private void OnEnable()
        {
            Application.logMessageReceived += HandleLogMessage;
        }

        private void OnDisable()
        {
            Application.logMessageReceived -= HandleLogMessage;
        }

        private void HandleLogMessage(string condition, string stackTrace, LogType type)
        {
            lock (_text)
            {
                _text.Append(type).Append(": ").AppendLine(condition);
            }
        }

        #endregion
    }
}
