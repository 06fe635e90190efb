/*
 * While a collider under a Car-tagged root stays in this trigger, it shows WarningSign and sets
 * the MainCamera preference to 3 if any listed Students remain, or to 0 otherwise. It also walks
 * one remaining student toward the object found by the TargetTag name and starts its walk
 * animation. When the car leaves, the preference returns to 0, the sign is hidden and walk
 * animations stop.
 */
using UnityEngine;
using UnityEngine.UI;


public class WalkToTarget : MonoBehaviour {

	Image WarningSign;
	public string TargetTag;
	Transform target;
	public float speed;

	public GameObject[] Students;
	bool flag  = false;


	float step ;
	void Start () {
		WarningSign = GameObject.Find("WarningSign").GetComponent<Image>();

		WarningSign.enabled = false;
		target = GameObject.Find(TargetTag).transform;
	}

	int LiveGameObjectsCount()
	{
		int t =0;
		foreach(GameObject go in Students)
		{
			if(go != null)
			{
			t=t+1;
			}
		}
		return t;
	}
	void OnTriggerStay (Collider other) {

		if(other.transform.root.tag == "Car" )
		{
			if(LiveGameObjectsCount() == 0 )
			{
				PlayerPrefs.SetInt("MainCamera",0);
			}
			else
			{
				PlayerPrefs.SetInt("MainCamera",3);
			}
			WarningSign.enabled = true;
			step = speed * Time.deltaTime;
			for(int i =0 ;i < Students.Length ; i++)
			{
				// The chosen index is Length minus the live count: with 3 listed and 1 destroyed,
				// Students[1] moves. With none left, the index equals Length and nothing moves.
				if(i== (Students.Length-LiveGameObjectsCount()))
				{
					Students[i].gameObject.transform.position = Vector3.MoveTowards(Students[i].gameObject.transform.position, target.position , step);
                    Students[i].gameObject.GetComponent<Animator>().SetBool("walk", true);
					Students[i].gameObject.transform.LookAt(GameObject.Find(TargetTag).transform);
				}
			}
			
		}

	}

	void OnTriggerExit (Collider other) {
		if(other.transform.root.tag != "Car")
		{
			return;
		}
		PlayerPrefs.SetInt("MainCamera",0);

		WarningSign.enabled = false;
		foreach(GameObject go in Students)
		{
			if(go != null)
			{
				go.GetComponent<Animator>().SetBool("walk", false);
			}
		}
	}

}
