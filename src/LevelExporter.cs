/*
 * On game start, serialises the board into one string shown in the input field and either saved to
 * the level editor file or printed.
 */
using UnityEngine;
using System.Linq;

public class LevelExporter : MonoBehaviour {
	public Board board;
	public UnityEngine.UI.InputField input;

	void Start() {
		Eventz.OnStartGame.Observer += Export;
	}

	void Export() {
		// Non-wall pieces as x,y,type joined by slashes, a semicolon, scores joined by commas, a
		// semicolon, then three solutions of x,y steps joined by slashes and separated by #.
		string s = string.Join("/", board.pushers.Where(ga => !ga.isWall).Select(ga => string.Empty + ga.x + "," + ga.y + "," + ga.type).ToArray());
		s += ";";
		s += string.Join(",", board.mine.config.scores.Select(score => string.Empty + score).ToArray());
		s += ";";
		s += string.Join("/", board.mine.config.solution1.Select(ga => string.Empty + ga.x + "," + ga.y).ToArray());
		s += "#" + string.Join("/", board.mine.config.solution2.Select(ga => string.Empty + ga.x + "," + ga.y).ToArray());
		s += "#" + string.Join("/", board.mine.config.solution3.Select(ga => string.Empty + ga.x + "," + ga.y).ToArray());
		input.text = s;
		if(LevelEditorManager.export) {
			Serializer.Save(s, Application.persistentDataPath + "/leveleditor-solution");
		} else {
			print(s);
		}
	}
}
