/*
 * Holds the saved game state, per-scene records and objects on the sidewalk, and reads and writes
 * them as XML with XmlSerializer. Save overwrites a file. Load reads a file and LoadFromResources
 * reads a bundled text asset; both copy the deserialized lists and initialized flag into this
 * instance and return false on a missing source or unparseable data. VersionNumber is written but
 * not copied back on load.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

[XmlRoot("PersistentData")]
public class PersistentData
{
	[XmlAttribute("HasBeenInitialized")] 
	public bool HasBeenInitialized = false;
	
	[XmlArray("SceneDatas")]
	public List<SceneData> SceneDatas = new List<SceneData>();
	
	[XmlArray("ObjectsOnSidewalk")]
	public List<TravelObjectData> ObjectsOnSidewalk = new List<TravelObjectData>();

	[XmlAttribute("VersionNumber")]
	public float VersionNumber = 1.0f;

	public void Save(string path)
	{
		XmlSerializer serializer 	= new XmlSerializer(typeof(PersistentData));
		// FileMode.Create replaces any existing file at the path.
		using (FileStream stream 	= new FileStream(path, FileMode.Create))
		{
			serializer.Serialize(stream, this);
		}
	}
	
	public bool Load(string path)
	{
		try
		{
			Stream stream 				= new FileStream(path, FileMode.Open);
			// LoadStream disposes the stream in its using block.
			if (!LoadStream(stream))
			{
				return false;
			}
		}
		catch(FileNotFoundException)
		{
			Debug.Log("Couldn't find file to load at path '" + path + "'. No big deal!");
			return false;
		}
		catch(System.IO.IsolatedStorage.IsolatedStorageException)
		{
			Debug.Log("Couldn't find file to load at path '" + path + "'. No big deal!");
			return false;
		}
		
		return true;
	}
	
	private bool LoadStream(Stream stream)
	{
		XmlSerializer serializer 	= new XmlSerializer(typeof(PersistentData));
		using (stream)
		{
			PersistentData temp = new PersistentData();

			try
			{
				// Parses into a temporary object, so this instance keeps its fields when parsing
				// fails.
				temp = serializer.Deserialize(stream) as PersistentData;
			}
			catch (Exception)
			{
				Debug.LogError("ERROR!! Save file can't be deserialized");
				return false;
			}

			this.ObjectsOnSidewalk	= temp.ObjectsOnSidewalk;
			this.SceneDatas			= temp.SceneDatas;
			this.HasBeenInitialized = temp.HasBeenInitialized;

			stream.Flush();
			temp = null;
		}
		return true;
	}
	
	public bool LoadFromResources(string path)
	{
		TextAsset txt = (TextAsset)Resources.Load(path, typeof(TextAsset));
		if (txt == null)
		{
			Debug.Log("Couldn't load original save file from " + path);
			return false;
		}
		
		try
		{
			// Any exception from parsing is reported as a false result.
			LoadXml(txt.ToString());
		}
		catch (Exception)
		{
			Debug.Log("Couldn't load original save file from " + path);
			return false;
		}
		
		return true;
	}
	
	private void LoadXml(string xml)
	{
		XmlSerializer serializer 	= new XmlSerializer(typeof(PersistentData));
		StringReader reader 		= new StringReader(xml);
		XmlTextReader txtReader 	= new XmlTextReader(reader);
		// With no resolver, the reader does not fetch external resources referenced by the XML.
		txtReader.XmlResolver 		= null;

		PersistentData temp = serializer.Deserialize(txtReader) as PersistentData;
		
		this.ObjectsOnSidewalk	= temp.ObjectsOnSidewalk;
		this.SceneDatas			= temp.SceneDatas;
		this.HasBeenInitialized = temp.HasBeenInitialized;

		txtReader.Close();
		reader.Close();
		temp = null;
	}
}
