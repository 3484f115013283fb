/*
 * Stores a download's size and content per float version number, and converts that map to and from
 * XML. dictionary2Xml builds a versionData root with one version element per entry, each holding
 * number, size and content children. xml2Dictionary parses that shape back with Mono's
 * SecurityParser into a fresh dictionary.
 */
using System;
using System.Collections.Generic;
using Mono.Xml;

public class VersionData
{
	public string _content;

	public int _size;

	public VersionData(int size, string content)
	{
		this._size = size;
		this._content = content;
	}
}

public class VersionDataConvert
{
	public static string dictionary2Xml(Dictionary<float, VersionData> data)
	{
		System.Security.SecurityElement rootElement = new System.Security.SecurityElement ("versionData");
		
		foreach (KeyValuePair<float, VersionData> pair in data) {
			float number = pair.Key;
			int size = pair.Value._size;
			string content = pair.Value._content;
			
			System.Security.SecurityElement version = new System.Security.SecurityElement ("version");
			
			System.Security.SecurityElement element_number = new System.Security.SecurityElement ("number");
			// float.ToString and the float.Parse in xml2Dictionary both use the current culture,
			// so the number round-trips within one culture.
			element_number.Text = number.ToString ();
			version.AddChild (element_number);
			
			System.Security.SecurityElement element_size = new System.Security.SecurityElement ("size");
			element_size.Text = size.ToString ();
			version.AddChild (element_size);
			
			System.Security.SecurityElement element_content = new System.Security.SecurityElement ("content");
			element_content.Text = content;
			version.AddChild (element_content);
			
			rootElement.AddChild (version);
		}
		
		return rootElement.ToString ();
	}
	
	public static Dictionary<float, VersionData> xml2Dictionary(string xml)
	{
		Dictionary<float, VersionData> dictionary = new Dictionary<float, VersionData> ();	
		Mono.Xml.SecurityParser parser = new Mono.Xml.SecurityParser ();
		parser.LoadXml (xml);
		System.Collections.ArrayList rootElementChildren = parser.ToXml ().Children;
		// XML with no children under the root gives an empty dictionary.
		if (rootElementChildren == null)
			return dictionary;
		
		// Every root child is read as a version. Unknown tags are ignored, and missing children
		// leave number 0, size 0 and empty content.
		foreach (System.Security.SecurityElement versionElement in rootElementChildren) {
			float number = 0;
			int size = 0;
			string content = string.Empty;
			
			System.Collections.ArrayList arrayList_version = versionElement.Children;
			foreach(System.Security.SecurityElement element in arrayList_version)
			{
				if ("number".Equals(element.Tag))
				{
					number = float.Parse(element.Text);
				}
				else if ("size".Equals(element.Tag))
				{
					size = int.Parse(element.Text);
				}
				else if ("content".Equals(element.Tag))
				{
					content = element.Text;
				}
			}
			
			VersionData data = new VersionData (size, content);
			
			// Indexer assignment means a repeated version number keeps the last entry read.
			dictionary [number] = data;
		}
		
		return dictionary;
	}
}
