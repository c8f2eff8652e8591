using System.Collections.Generic;

// A puzzle/picture grid of config.templatePuzzle: the borders around the grid (int, in scene pixels) and the size of one
// piece. Keys are the field names.
public class TemplatePuzzle {
	public string id;
	public int offsetLeft;
	public int offsetRight;
	public int offsetTop;
	public int offsetBottom;
	public float widthPiece;
	public float heightPiece;

	public static TemplatePuzzle FromJson(Dictionary<string, object> dict) {
		TemplatePuzzle template = new TemplatePuzzle();
		template.id = JsonUtil.GetString(dict, "id");
		template.offsetLeft = JsonUtil.GetInt(dict, "offsetLeft");
		template.offsetRight = JsonUtil.GetInt(dict, "offsetRight");
		template.offsetTop = JsonUtil.GetInt(dict, "offsetTop");
		template.offsetBottom = JsonUtil.GetInt(dict, "offsetBottom");
		template.widthPiece = JsonUtil.GetFloat(dict, "widthPiece");
		template.heightPiece = JsonUtil.GetFloat(dict, "heightPiece");
		return template;
	}
}
