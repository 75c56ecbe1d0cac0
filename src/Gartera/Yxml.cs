/*
 * Saves and loads objects of a given class as XML files through XmlSerializer.
 */
using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace Gartera{
public class Yxml{
	public Yxml(){
	}

	public static void SaveXml<T>(string path, T obj) where T : class{
		XmlSerializer serializer = new XmlSerializer(typeof(T));
		// FileMode.Create truncates an existing file before writing.
		using(FileStream fs = new FileStream(path, FileMode.Create)){
			serializer.Serialize(fs, obj);
		}
	}

	public static T LoadXml<T>(string path) where T : class{
		XmlSerializer serializer = new XmlSerializer(typeof(T));
		using(FileStream fs = new FileStream(path, FileMode.Open)){
			XmlReaderSettings settings = new XmlReaderSettings();
			// With no resolver, external resources referenced by the document are not fetched
			// while reading.
			settings.XmlResolver = null;
			using(XmlReader reader = XmlReader.Create(fs, settings)){
				return serializer.Deserialize(reader) as T;
			}
		}
	}
}
}
