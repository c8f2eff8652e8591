/*
 * Resource records one stored file's id, path, size, date, extension and project-load flag;
 * ResourceList wraps such entries and starts with an empty list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Resource
{
	public string id;
	public string path;
	public int size;
	public string date;
	public string extension;
	public bool loadedFromProject;
}

[Serializable]
public class ResourceList
{
	public List<Resource> resourceList;

	public ResourceList()
	{
		resourceList = new List<Resource> ();
	}
}
