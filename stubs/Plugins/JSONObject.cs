// Stand-in for the JSONObject plug-in: a JSON tree parsed and printed through Newtonsoft.Json.
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// An object node has keys with values in list at the same index; an array node has list only;
/// a leaf holds a string, number or bool; a node with none of these is null.
/// </summary>
public class JSONObject
{
    public List<JSONObject> list;
    public List<string> keys;
    JValue value;

    public JSONObject()
    {
    }

    public JSONObject(string text)
        : this(JToken.Parse(text))
    {
    }

    JSONObject(JToken token)
    {
        if (token is JObject)
        {
            keys = new List<string>();
            list = new List<JSONObject>();
            foreach (JProperty property in ((JObject)token).Properties())
            {
                keys.Add(property.Name);
                list.Add(new JSONObject(property.Value));
            }
        }
        else if (token is JArray)
        {
            list = new List<JSONObject>();
            foreach (JToken item in (JArray)token)
            {
                list.Add(new JSONObject(item));
            }
        }
        else if (token.Type != JTokenType.Null)
        {
            value = (JValue)token;
        }
    }

    /// <summary>The text of a string node; null for any other node.</summary>
    public string str
    {
        get { return value != null && value.Type == JTokenType.String ? (string)value : null; }
    }

    public JSONObject this[string name]
    {
        get { return GetField(name); }
    }

    public void Add(JSONObject item)
    {
        if (list == null)
        {
            list = new List<JSONObject>();
        }
        list.Add(item);
    }

    public void AddField(string name, int number) { AddField(name, new JSONObject(new JValue(number))); }
    public void AddField(string name, float number) { AddField(name, new JSONObject(new JValue(number))); }
    public void AddField(string name, bool flag) { AddField(name, new JSONObject(new JValue(flag))); }
    public void AddField(string name, string text) { AddField(name, new JSONObject(new JValue(text))); }

    public void AddField(string name, JSONObject item)
    {
        if (keys == null)
        {
            keys = new List<string>();
            list = new List<JSONObject>();
        }
        keys.Add(name);
        list.Add(item ?? new JSONObject());
    }

    /// <summary>The value under name, or null when this is not an object or has no such key.</summary>
    public JSONObject GetField(string name)
    {
        int index = keys == null ? -1 : keys.IndexOf(name);
        return index < 0 ? null : list[index];
    }

    // Each GetField(ref ...) leaves the variable unchanged when the key is missing or of another kind.
    public void GetField(ref int field, string name)
    {
        JValue leaf = Leaf(name);
        if (IsNumber(leaf))
        {
            field = leaf.ToObject<int>();
        }
    }

    public void GetField(ref float field, string name)
    {
        JValue leaf = Leaf(name);
        if (IsNumber(leaf))
        {
            field = leaf.ToObject<float>();
        }
    }

    public void GetField(ref bool field, string name)
    {
        JValue leaf = Leaf(name);
        if (leaf != null && leaf.Type == JTokenType.Boolean)
        {
            field = (bool)leaf;
        }
    }

    public void GetField(ref string field, string name)
    {
        JSONObject node = GetField(name);
        if (node != null && node.str != null)
        {
            field = node.str;
        }
    }

    public string print(bool pretty = false)
    {
        return ToToken().ToString(pretty ? Formatting.Indented : Formatting.None);
    }

    public override string ToString()
    {
        return print();
    }

    JValue Leaf(string name)
    {
        JSONObject node = GetField(name);
        return node == null ? null : node.value;
    }

    static bool IsNumber(JValue leaf)
    {
        return leaf != null && (leaf.Type == JTokenType.Integer || leaf.Type == JTokenType.Float);
    }

    JToken ToToken()
    {
        if (keys != null)
        {
            JObject obj = new JObject();
            for (int i = 0; i < keys.Count; i++)
            {
                obj[keys[i]] = list[i].ToToken();
            }
            return obj;
        }
        if (list != null)
        {
            JArray array = new JArray();
            foreach (JSONObject item in list)
            {
                array.Add(item.ToToken());
            }
            return array;
        }
        return value ?? JValue.CreateNull();
    }
}
