using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Yay, prefab pooling! Use myPrefabPool.Get() to get an instance and myPrefabPool.Free(obj) to return it to the pool; also read comments on the individual properties.
/// </summary>
[System.Serializable]
public class PrefabPool : MonoBehaviour
{
	[System.Serializable]
	public class StartingConditions
	{
		public bool disableRenderer;
		public bool disableObject;
		public bool disableRigidbody;
		public bool disableRecursively; // disable child objects too
		public Vector3 position = 500f * Vector3.right;
	}

	public Transform prefab; // this is the prefab you can instantiate from
	public int startingSize = 10; // the pool will start this big when Start() runs. pool is dynamically allocated (i.e. size will change depending on circumstance)
	public int maxSize = -1; // pool size is bounded to this maximum size, if greater than 0
	public float growthThreshold = 0.8f; // last-second pool expansion occurs if current index is greater than this fraction of the allocated array size
	public float growthFactor = 1.5f; // size multiplier when the pool needs to grow beyond current array size
	public float shrinkThreshold = 0.3f; // not implemented yet. pool shrinks if last used index is a smaller fraction of array size than this; the smaller this value, the more aggressive the shrink.
	public float shrinkFactor = 0.3f; // not implemented yet. pool shrinks with this factor every update the shrink threshold is met
	public bool parentOnCreate = true; // if true, objects are instantiated as this object's children
	public bool parentOnFree = true; // if true, objects are put back into the pool as this object's children
	public bool prefabIsInstance = false; // if true, the pool will use the prefab instance as its first available object
	public bool disablePool = false; // if true, the pool is bypassed completely and objects returned from Get() are Destroyed instead of being freed on Free(), as normal instantiated objects would.
	public string messageToSendOnInstantiate = string.Empty; // if not null, this message will be SendMessage'ed to the gameObject in Get()
	public string messageToSendOnFree = string.Empty; // NOT IMPLEMENTED YET! if not null, this message will be SendMessage'ed to the gameObject in Free() BEFORE it is Destroyed()
	public StartingConditions startingConditions;

	private Transform[] pool;
	private int totalCount; // total number of allocated objects in the pool (touched + untouched)
	private int nextFree; // position of the highest index in the array -- i.e. the last touched (gotten) object in the pool
	private int extraObjects; // number of extra objects over the pool size
	private bool initted; // has Init() been called

	private Queue<Transform> objectsToDestroy;

	private bool prefabAsInstanceUsed;

	public Transform[] objects { get { return pool; } } // pool array; untouched objects are null

	private void DisableRecursive(Transform obj, bool onlyRenderer = false)
	{
		if (onlyRenderer)
		{
			if (startingConditions.disableRecursively)
				foreach (Transform child in obj)
					DisableRecursive(child, onlyRenderer);
			
			if (!onlyRenderer)
				obj.gameObject.active = false;
			else if (obj.renderer)
				obj.renderer.enabled = false;
		}
		else
			obj.gameObject.SetActive(false);
	}
	private void EnableRecursive(Transform obj, bool onlyRenderer = false)
	{
		if (onlyRenderer)
		{
			if (startingConditions.disableRecursively)
				foreach (Transform child in obj)
					EnableRecursive(child, onlyRenderer);
			
			if (!onlyRenderer)
				obj.gameObject.active = true;
			else if (obj.renderer)
				obj.renderer.enabled = true;
		}
		else
			obj.gameObject.SetActive(true);
	}

	// Create new objects and put them in the pool. Return the total number of objects created.
	private int CreateObjects(int startIndex, int nObjects)
	{
		var i = startIndex;

		for (; i < startIndex + nObjects && i < pool.Length; i++)
		{
			Transform obj;

			if (prefabIsInstance && !prefabAsInstanceUsed)
			{
				obj = prefab;
				prefabAsInstanceUsed = true;
			}
			else
			{
				if (objectsToDestroy.Count > 0)
					obj = objectsToDestroy.Dequeue();
				else
					obj = Instantiate(prefab, startingConditions.position + i * Vector3.right, prefab.rotation) as Transform;
			}
			
			// parent the new object to this game object
			if (parentOnCreate)
				obj.parent = transform;
			// disable if necessary
			if (startingConditions.disableRenderer)
				DisableRecursive(obj, true);
			if (startingConditions.disableObject)
				DisableRecursive(obj);
			// put it into the pool
			pool[i] = obj;
		}
		
		return i - startIndex;
	}

	void Update()
	{
		if (disablePool)
			return;

		for (var i = 0; i < 3 && objectsToDestroy.Count > 0; i++)
			Destroy(objectsToDestroy.Dequeue().gameObject);
	}

	// Initialize the pool to its starting size.
	public void Init()
	{
		// don't re-initialize
		if (initted)
			return;
		// we start with the specified pool size
		totalCount = startingSize;
		// the first free element in the array is 0
		nextFree = 0;

		objectsToDestroy = new Queue<Transform>();

		// allocate an array as big as the starting size
		pool = new Transform[totalCount];
		// fill it and get the created objects count
		CreateObjects(0, totalCount);

		if (shrinkThreshold > 1/growthFactor)
		{
			shrinkThreshold = 0.95f * (1/growthFactor);
			Debug.LogWarning("[PrefabPool] Shrink Threshold is too big and would hang on expand; reducing it to " + shrinkThreshold);
		}

		initted = true;
	}

	void Start()
	{
		Init();
	}

	/// <summary>
	/// Get an instance of the prefab from the pool. Automatically allocates a new one if necessary.
	/// </summary>
	public Transform Get()
	{
		Init();

		if (disablePool)
			return Instantiate(prefab) as Transform;

		// if we have pool size left
		if (maxSize < 0 || totalCount < maxSize)
		{
			// if we've touched all objects in the pool or the last object was touched more than N*100% into the pool
			if (nextFree == pool.Length || ((float) nextFree / pool.Length) > growthThreshold)
			{
				// the pool needs to grow
				var newLength = Mathf.CeilToInt(Mathf.Max(pool.Length + 1, pool.Length * growthFactor));
				// if bounded, we might need to clamp the size to our maximum size
				if (maxSize > 0 && newLength > maxSize)
					newLength = maxSize;
				// if the size has actually changed
				if (newLength > pool.Length)
				{
					// allocate a bigger size
					var newPool = new Transform[newLength];
					// copy the old active objects to the same indices in the new array
					for (var i = nextFree; i < totalCount; i++)
						newPool[i] = pool[i];
					// assign the new pool
					pool = newPool;
				}
			}
		}

		// if we don't have untouched objects
		if (nextFree >= totalCount)
			// create 1 and ignore that it returns the number of objects created (because the pool could be bounded and not have space for new objects)
			totalCount += CreateObjects(nextFree, 1);

		Transform obj;

		// if we don't have untouched objects left, we're over the allowed size and have to make a nonpooled instance
		if (nextFree >= totalCount)
		{
			obj = Instantiate(prefab) as Transform;
			extraObjects++;
		}
		// otherwise the specific object in the pool is free, so we can use it
		else
		{
			obj = pool[nextFree];
			if (obj == null)
				Debug.LogError("[PrefabPool] Trying to get a " + prefab.name + " at index " + nextFree + " but for some reason it was null");
			nextFree++;
		}
		
		// enable if necessary
		if (startingConditions.disableObject)
			EnableRecursive(obj);
		if (startingConditions.disableRenderer)
			EnableRecursive(obj, true);
		// if I had a message to send, now's the time
		if (messageToSendOnInstantiate != null && messageToSendOnInstantiate.Trim().Length > 0)
			obj.SendMessage(messageToSendOnInstantiate, SendMessageOptions.DontRequireReceiver);

		return obj;
	}



	/// <summary>
	/// Puts an object back into the pool. Does NOT destroy it.
	/// </summary>
	public void Free(Transform obj)
	{
		if (disablePool)
		{
			Destroy(obj.gameObject);
			return;
		}

		if (nextFree == 0)
		{
			if (extraObjects > 0)
			{
				extraObjects--;
				Destroy(obj.gameObject);
			}
			else
				Debug.LogError("[PrefabPool] Trying to free a " + obj.name + " but pool is full!");
			return;
		}

		// one object was freed, so we need to go back in the pool
		nextFree--;
		
		pool[nextFree] = obj;

		if (startingConditions.disableRenderer)
			DisableRecursive(obj, true);
		if (startingConditions.disableObject)
			DisableRecursive(obj);

		if (parentOnFree)
			obj.parent = transform;
	}
}
