/*
 * Component that holds a PrefabPool reference for its GameObject.
 */
using UnityEngine;

public class PoolPointer : MonoBehaviour
{
	public PrefabPool pool;
}
