using System.Collections.Generic;
using UnityEngine;

namespace SyradexSword
{
    /// <summary>
    /// A conversation: its lines in the order they are said.
    /// </summary>
    [CreateAssetMenu]
    public class Dialogue : ScriptableObject
    {
        [SerializeField]
        private List<DialogueInfo> _lines = new List<DialogueInfo>();

        public IList<DialogueInfo> Lines
        {
            get { return _lines; }
        }
    }
}
