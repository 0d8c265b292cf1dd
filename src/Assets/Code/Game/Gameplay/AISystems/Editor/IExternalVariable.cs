using System.Collections.Generic;

public interface IExternalVariable
{
    string GetId();
    string GetValue();
    void TryInitExternalVariable(Dictionary<string, string> dictionary);
}
