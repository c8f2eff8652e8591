/*
 * Parses JSON shaped as grids → grid → list of objects into puzzle templates, and finds templates
 * by id.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class TemplatesPuzzle
{
	public List<TemplatePuzzle> templates;
	public TemplatesPuzzle()
	{
	}
	
	public void Parse( string file )
	{
		templates = new List<TemplatePuzzle>();
		var wrapper = MiniJSON.Json.Deserialize( file ) as Dictionary<string, object>;
		var dictionary = JsonUtil.GetDictionary(wrapper, "grids" );

		var list = JsonUtil.GetList(dictionary, "grid");

		foreach( Dictionary<string, object> dictionaryTemplate in list )
		{
			TemplatePuzzle element = TemplatePuzzle.FromJson(dictionaryTemplate);
			templates.Add( element );
		}
	}
	
	public TemplatePuzzle GetTemplate( string id )
	{
		// Returns null before Parse or when no id matches; with duplicate ids, the first parsed
		// template wins.
		if( templates == null ) return null;
		return templates.Find( delegate( TemplatePuzzle element ) {
			return element.id == id;
		} );
	}
}
