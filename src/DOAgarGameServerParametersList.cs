using System.Collections.Generic;

/// <summary>
/// The rooms file of the main server, read and written by Gartera.Yxml.
/// </summary>
[System.Serializable]
public class DOAgarGameServerParametersList {
    public List<DOAgarGameServerParameters> list = new List<DOAgarGameServerParameters>();
}
