using UnityEngine;
using System.IO;

public class RenameFiles : MonoBehaviour
{

		// Use this for initialization
		void Start ()
		{
				DirectoryInfo dir=new DirectoryInfo("/Volumes/DALTELIX_DATAS/GAME/POULET/Animations/EggCinematics/screenshots");
				
				foreach(FileInfo f in dir.GetFiles()){
					File.Move(f.FullName, f.FullName.Replace(".000",string.Empty));
				}
		}
	
		// Update is called once per frame
		void Update ()
		{
	
		}
}
