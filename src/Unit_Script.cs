using UnityEngine;

public class Unit_Script : MonoBehaviour {

	/// <summary>
	/// The shots this unit has fired; an empty slot is null.
	/// </summary>
	public GameObject[] Shot_OJ = new GameObject[10];

	public void Shot_Destroy()
	{
		for(int i=0; i<Shot_OJ.Length; i++){
			if(Shot_OJ[i] != null){
				Destroy(Shot_OJ[i]);
				Shot_OJ[i] = null;
			}
		}
	}
}
