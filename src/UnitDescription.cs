/*
 * Turns a description containing {token} placeholders into a composite format string. The values
 * are filled from the target unit whenever the description is read. The constructor builds a table
 * of value providers first, then tokenizes, because tokenizing only accepts names already in that
 * table. GetDescription re-invokes the providers on each call, so the text reflects the unit's
 * current values.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class UnitDescription
{
    Dictionary<string, Func<string>> calls;
    List<string> fragments;
    List<string> call_tokens;
    Unit target;
    string _description;
    string tokenized_description;

    
    public UnitDescription(Unit target, string description)
    {
        this.target = target;
        _description = description;
        LoadCalls();
        GenerateDescription();
    }

    public string GetDescription()
    {
        return String.Format(tokenized_description, CallTokenInvokeArray());
    }

    public void SetDescription(string description)
    {
        _description = description;
        GenerateDescription();
    }

    void LoadCalls()
    {
        calls = new Dictionary<string, Func<string>>();
        // "name" is registered before the null check, so the key exists even without a target.
        calls.Add("name", () => target.name);
        if (target == null) return;
        // Each public instance property of type Stat becomes a token under the property's name.
        // The Stat object is captured now, but its value is read each time the description is
        // produced.
        foreach (PropertyInfo info in target.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
        {
            if (info.PropertyType == typeof(Stat))
            {
                Stat stat = (Stat)info.GetValue(target);
                calls.Add(info.Name, () => stat.value.ToString());
            }
        }
    }

    void GenerateDescription()
    {
        fragments = new List<string>();
        call_tokens = new List<string>();
        int start = 0;
        int token_start = 0;
        bool is_token = false;
        // A '{' always restarts the token at the latest brace. A closing brace whose name is not
        // in calls leaves that text in the current fragment.
        for (int i = 0; i < _description.Length; i++)
        {
            if (_description[i] == '{')
            {
                is_token = true;
                start = i;
            }
            else if (_description[i] == '}')
            {
                if (is_token)
                {
                    is_token = false;
                    string token = _description.Substring(start, (i - start)).Trim(new char[] { '{', '}', ' ' });
                    if (calls.ContainsKey(token))
                    {
                        call_tokens.Add(token);
                        // Literal braces are doubled so that String.Format treats them as text
                        // rather than as format items.
                        fragments.Add(_description.Substring(token_start, (start - token_start)).Replace("{", "{{").Replace("}", "}}"));
                        token_start = i + 1;
                    }
                }
            }
        }
        fragments.Add(_description.Substring(token_start, (_description.Length - token_start)).Replace("{", "{{").Replace("}", "}}"));
        tokenized_description = "";
        // Example: "Deals {damage} to {name}" becomes "Deals {0} to {1}" with call_tokens [damage,
        // name]. The last fragment gets no placeholder.
        for (int i = 0; i < fragments.Count - 1; i++)
        {
            tokenized_description += fragments[i] + "{" + i + "}";
        }
        tokenized_description += fragments[fragments.Count - 1];
    }

    string[] CallTokenInvokeArray()
    {
        // Arguments follow call_tokens order, so index i matches placeholder {i}. A repeated token
        // gets its own index each time it appears.
        string[] args = new string[call_tokens.Count];
        for (int i = 0; i < call_tokens.Count; i++)
        {
            args[i] = calls[call_tokens[i]].Invoke();
        }
        return args;
    }
}
