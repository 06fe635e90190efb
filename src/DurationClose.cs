using UnityEngine;
using System.Collections;

/// <summary>
/// Hides its own GameObject Duration seconds after Start.
/// </summary>
public class DurationClose : MonoBehaviour {

	public float Duration = 3;

	public void Start () {
		StartCoroutine(Close());
	}

	IEnumerator Close()
	{
		yield return new WaitForSeconds(Duration);
		gameObject.SetActive(false);
	}
}
