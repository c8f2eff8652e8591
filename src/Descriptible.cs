/*
 * Base for data types that share an id, a title and a description text.
 */
using System;

[Serializable]
public class Descriptible {
	public string id;
	
	public string title;
	
	public string description;
}
