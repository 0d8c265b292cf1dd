/*
 * Editor-side external variable: an id with a value that can be overwritten from a lookup table.
 * Its text renders as "id=value", or just "id" when the value is empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ExternalVariable : GameplayElement, IExternalVariable
{
    public string id;
    public string value;

    public string GetId() => id;

    public string GetValue() => value;

    public void TryInitExternalVariable(Dictionary<string, string> dictionary)
    {
        if (!string.IsNullOrEmpty(id) && dictionary.ContainsKey(id))
        {
            value = dictionary[id];
        }
    }

    public string GetText()
        => id + (!string.IsNullOrEmpty(value)
            ? "=" + value
            : String.Empty);
}
