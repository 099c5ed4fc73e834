// Stand-in for Prime31's MiniJSON: jsonDecode gives Hashtable / ArrayList / string / double / bool / null (null on bad JSON), parsed by System.Text.Json.
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

public class MiniJSON
{
	public static object jsonDecode(string json)
	{
		return Decode(json, false);
	}

	// bGeneric: Facebook's flavour (Dictionary<string, object>, List<object>, long for whole numbers).
	internal static object Decode(string sJson, bool bGeneric)
	{
		if (sJson == null)
			return null;
		try
		{
			using (JsonDocument oDoc = JsonDocument.Parse(sJson))
				return Convert(oDoc.RootElement, bGeneric);
		}
		catch (JsonException)
		{
			return null;
		}
	}

	static object Convert(JsonElement oElem, bool bGeneric)
	{
		switch (oElem.ValueKind)
		{
			case JsonValueKind.Object:
				IDictionary oDict = bGeneric ? new Dictionary<string, object>() : (IDictionary)new Hashtable();
				foreach (JsonProperty oProp in oElem.EnumerateObject())
					oDict[oProp.Name] = Convert(oProp.Value, bGeneric);
				return oDict;
			case JsonValueKind.Array:
				IList oList = bGeneric ? new List<object>() : (IList)new ArrayList();
				foreach (JsonElement oItem in oElem.EnumerateArray())
					oList.Add(Convert(oItem, bGeneric));
				return oList;
			case JsonValueKind.String:
				return oElem.GetString();
			case JsonValueKind.Number:
				long lValue;
				if (bGeneric && oElem.TryGetInt64(out lValue))
					return lValue;
				return oElem.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
		}
	}
}
