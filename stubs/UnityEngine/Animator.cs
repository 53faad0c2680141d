// Stand-in for UnityEngine.Animator: keeps its parameters (by name or hash) for the game to read back; plays nothing.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private static uint[] _crcTable;

        private readonly Dictionary<int, bool> _bools = new Dictionary<int, bool>();
        private readonly Dictionary<int, float> _floats = new Dictionary<int, float>();
        private readonly Dictionary<int, int> _integers = new Dictionary<int, int>();

        /// <summary>The CRC-32 of the name, as Unity hashes parameter names: the same name gives the same hash.</summary>
        public static int StringToHash(string name)
        {
            if (_crcTable == null)
            {
                uint[] table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    }
                    table[n] = c;
                }
                _crcTable = table;
            }
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? string.Empty))
            {
                crc = _crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }
            return (int)(crc ^ 0xFFFFFFFFu);
        }

        public void SetTrigger(string name)
        {
            SetTrigger(StringToHash(name));
        }

        /// <summary>A trigger is a bool parameter that stays set until ResetTrigger (there is no state machine to consume it).</summary>
        public void SetTrigger(int id)
        {
            _bools[id] = true;
        }

        public void ResetTrigger(int id)
        {
            _bools[id] = false;
        }

        public void SetBool(string name, bool value)
        {
            SetBool(StringToHash(name), value);
        }

        public void SetBool(int id, bool value)
        {
            _bools[id] = value;
        }

        public bool GetBool(string name)
        {
            return GetBool(StringToHash(name));
        }

        public bool GetBool(int id)
        {
            return _bools.TryGetValue(id, out bool value) && value;
        }

        public void SetFloat(int id, float value)
        {
            _floats[id] = value;
        }

        public float GetFloat(int id)
        {
            return _floats.TryGetValue(id, out float value) ? value : 0f;
        }

        public void SetInteger(int id, int value)
        {
            _integers[id] = value;
        }

        public int GetInteger(int id)
        {
            return _integers.TryGetValue(id, out int value) ? value : 0;
        }
    }
}
