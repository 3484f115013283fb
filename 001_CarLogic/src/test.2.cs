/*
 * A Unity component whose Start and Update hooks are empty, so attaching it adds no behaviour.
 */
using UnityEngine;

public class test : MonoBehaviour
{
	void Start()
	{

	}

	void Update()
	{

	}
}
