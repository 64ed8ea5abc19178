/*
 * Adds two on-screen buttons. "Create Level" asks every scene GameObject not on a skip list for a
 * memento and writes the list with BinaryFormatter to Resources/SerializadedLevels/<scene>.bytes.
 * "restart" reloads the current scene.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;
using System;
using FrozenFramework.Patterns;

public class CreateLevelButton : MonoBehaviour 
{
	
	public CreateLevelButton()
	{	
	}
	
	void Start () 
	{		
	}
	
	void Update () 
	{	
	}
	
	public void OnGUI()
	{
		if(GUI.Button(new Rect(10, 0, 100, 20), "Create Level"))
		{
			UnityEngine.Object[] os = UnityEngine.Object.FindSceneObjectsOfType( typeof(GameObject));
			
			
			IList<IMemento> mementos = new List<IMemento>();
			
			foreach(UnityEngine.Object o in os)
			{			
				string name = o.name;
				
				// Objects with these names, or ending in "3D", are left out and need no
				// originator.
				if(name == "Main Camera"
                   || name == "Camera_Main"
					|| name == "CreateLevelButton"
					|| name == "DirectionalLight" 
					|| name == "WallPart"
					|| name == "Level"
					|| name == "time"
                   || name == "HoleMesh"
                   || name == "EndCollider"
                   || name.EndsWith("3D")
					)
					continue;
				
				
				GameObject go = (GameObject) o;
				// The first IOriginator component found is used.
				Component[] cs = go.GetComponents(typeof(IOriginator));
				
				
				
				IOriginator originator = null;
				foreach(Component c in cs)
				{								
					if( c is IOriginator)
					{
						originator = (IOriginator) c;
						break;
					}
				}
				
				// A missing originator throws before the file is touched, so any old level file
				// stays as it was.
				if(originator==null)
					throw new Exception(name + " dont have originator");		
				
				mementos.Add(originator.CreateMemento());
				
			}          
			
			string t = Application.dataPath + "/Resources/SerializadedLevels/" + Application.loadedLevelName + ".bytes";
			
			
			
			// File.OpenWrite does not truncate, so deleting first keeps stale bytes of a longer
			// old file from trailing the new data.
			File.Delete(t);
			Stream fs= File.OpenWrite(t);
			BinaryFormatter bf = new BinaryFormatter();			
			bf.Serialize(fs, mementos);
			fs.Close();
			
			Debug.Log("Serialization complete:" + t);	
		}
		
		if(GUI.Button(new Rect(120, 0, 100, 20), "restart"))
		{
			Application.LoadLevel(Application.loadedLevelName);
		}
	}
}
