/*
 * Stores float, int, string and nested values in a string-keyed dictionary and converts that
 * dictionary to and from a JSON-like text. An IArchivable is saved by swapping _data for a fresh
 * dictionary, letting the object write its own keys into it, and nesting the result under the
 * given key. Load swaps in the nested dictionary the same way so the object reads its keys back.
 * Serialize walks the dictionaries recursively, and Deserialize rebuilds them with Parser, which
 * reads the text one character at a time.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;

public class Archive
{
    #region Fields

    /// <summary>
    /// The dictionary that Save and Load calls act on; it is replaced for the duration of a nested
    /// IArchivable save or load.
    /// </summary>
    private Dictionary<string, object> _data = new Dictionary<string, object>();

    #endregion

    #region Functions

    public void Save(string key, float value)
    {
        _data[key] = value;
    }

    public void Save(string key, int value)
    {
        _data[key] = value;
    }

    public void Save(string key, string value)
    {
        _data[key] = value;
    }

    public void Save(string key, IArchivable value)
    {
        // Keeping the outer dictionary aside gives each object its own dictionary, so nested
        // objects can reuse key names without clashing.
        Dictionary<string, object> original = _data;
        _data = new Dictionary<string, object>();
        value.Save(this);
        original[key] = _data;
        _data = original;
    }

    public float LoadFloat(string key, float defaultValue = 0f)
    {
        // Serialize writes a whole-number float with no decimal point, and the parser reads it
        // back as an int, so the int case is unboxed too: 3f is written as "3", GetNumber returns
        // int 3, and this returns 3f.
        return _data.ContainsKey(key) ? (_data[key] is float ? (float)_data[key] : (int)_data[key]) : defaultValue;
    }

    public int LoadInt(string key, int defaultValue = 0)
    {
        // The stored value must be a boxed int; the cast does not convert other types.
        return _data.ContainsKey(key) ? (int) _data[key] : defaultValue;
    }

    public string LoadStr(string key, string defaultValue = "")
    {
        return _data.ContainsKey(key) ? (string)_data[key] : defaultValue;
    }

    public void Load(string key, IArchivable value)
    {
        Dictionary<string, object> original = _data;

        // Unlike the typed loaders there is no default: a missing key throws from the dictionary
        // indexer, and the value must be a dictionary written by Save(string, IArchivable).
        _data = (Dictionary<string, object>) _data[key];
        value.Load(this);
        _data = original;
    }

    public string Serialize()
    {
        StringBuilder builder = new StringBuilder();
        Serialize(builder, _data);
        return builder.ToString();
    }

    private void Serialize(StringBuilder builder, Dictionary<string, object> data)
    {
        // Empty for the first entry and a comma plus newline afterwards, so commas go only between
        // entries.
        string separator = string.Empty;

        builder.AppendLine("{");

        foreach (var ent in data)
        {
            builder.AppendFormat("{0}\"{1}\": ", separator, ent.Key.ToString());

            // The invariant culture writes a decimal point rather than a comma, which Parser can
            // read back.
            if (ent.Value is float) builder.Append(((float)ent.Value).ToString(CultureInfo.InvariantCulture));
            if (ent.Value is int) builder.Append((int)ent.Value);
            if (ent.Value is string) builder.AppendFormat("\"{0}\"", (string)ent.Value);
            if (ent.Value is Dictionary<string, object>) Serialize(builder, (Dictionary<string, object>)ent.Value);
            
            separator = ",\n";
        }

        builder.AppendLine("}");
    }

    public void Deserialize(string input)
    {
        var parser = new Parser(input);
        _data = ReadObject(parser);
    }

    /// <summary>
    /// Reads the key, the colon and the value in that order, with GetNext skipping whitespace
    /// between them, and repeats while a comma follows the value.
    /// </summary>
    private Dictionary<string, object> ReadObject(Parser parser)
    {
        var result = new Dictionary<string, object>();

        parser.Expect('{');
        do
        {
            // read name
            parser.GetNext();
            var key = parser.GetString();

            // read the colon
            parser.GetNext();
            parser.Expect(':');
            parser.GetNext();

            // read the value
            object value = null;

            // The first character picks the value kind: a quote gives a string, a brace gives a
            // nested object and a digit gives a number.
            if (parser.Current == '"')
            {
                value = parser.GetString();
            }

            if (parser.Current == '{')
            {
                value = ReadObject(parser);
            }

            if (char.IsNumber(parser.Current))
            {
                value = parser.GetNumber();
            }

            result[key] = value;
        }
        while (parser.Check(','));

        parser.Expect('}');

        // Skips whitespace after the closing brace so the caller's Check(',') sees the next
        // separator directly.
        parser.GetNext();
        return result;
    }

    #endregion
}

class Parser
{
    private readonly string _str;

    private int _idx;

    public Parser(string value)
    {
        _idx = 0;
        _str = value;
    }

    public char Current
    {
        // Returns '\0' past the end so callers can test characters without a bounds check.
        get { return _idx < _str.Length ? _str[_idx] : '\0'; }
    }

    public void GetNext()
    {
        while (_idx < _str.Length && (Current == ' ' || Current == '\r' || Current == '\n' || Current == '\t'))
        {
            _idx++;
        }
    }

    public void Expect(char expect)
    {
        if (Current != expect)
            throw new System.Exception("expected " + expect);

        _idx++;
    }

    /// <summary>
    /// Like Expect, but optional: it consumes the character only when it matches and reports
    /// whether it did.
    /// </summary>
    public bool Check(char expect)
    {
        if (Current == expect)
        {
            _idx++;
            return true;
        }
        return false;
    }

    public string GetString()
    {
        // read the quote
        Expect('"');

        var start = _idx;
        while (_idx < _str.Length && Current != '"')
        {
            _idx++;
        }

        var key = _str.Substring(start, _idx - start);

        // move past the close quote
        Expect('"');

        // go to the next character.
        GetNext();
        return key;
    }

    public object GetNumber()
    {
        var is_int = true;
        var start = _idx;

        // Scans up to the ',' or '}' that ends a value; any non-digit such as '.' marks the text
        // as a float. Example: "12" gives int 12 and "1.5" gives float 1.5.
        while (_idx < _str.Length && Current != ',' && Current != '}')
        {
            if (!char.IsNumber(Current))
                is_int = false;
            _idx++;
        }

        var str = _str.Substring(start, _idx - start);
        GetNext();
        if (is_int) return int.Parse(str);
        return float.Parse(str, CultureInfo.InvariantCulture);
    }
}
