/*
 * Builds the level list from a semicolon-separated text resource, one level per line. LoadLevels
 * reads the resource, skips its first line and any line starting with '#', and passes each
 * remaining line to ExtractConfig with a running level number. ExtractConfig strips every space,
 * splits the line on ';' and reads fields 1 through 25 by position into a new MineConfig. Position
 * lists are '/'-separated entries of ','-separated coordinates. A missing field or malformed
 * number throws, which aborts loading of the whole file.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public class Mines {
	
	public static List<MineConfig> LoadLevels(string filenameConfigs, string filenameStates) {
		// Level numbers start at 1 and advance only for lines that become levels, so comment lines
		// leave no gaps.
		int count = 1;
		
		List<MineConfig> lvls = new List<MineConfig>();
		
		TextAsset ta = Resources.Load(filenameConfigs) as TextAsset;
		StringReader sr = new StringReader(ta.text);

		string line = sr.ReadLine();
		// The first line is read and discarded, so parsing starts at the second.
		line = sr.ReadLine(); //take second line
		
		while(line != null) {
			if(line.StartsWith("#")) {//comment
				line = sr.ReadLine();
				continue;
			}
			
			MineConfig mc = ExtractConfig(line, count);
			++count;
			
			lvls.Add(mc);

			line = sr.ReadLine();
		}
	
		return lvls;
	}
	
	public static MineConfig ExtractConfig(string line, int levelNumber = 0) {
		// Spaces are removed from the whole line before splitting, so '2, 3' and '2,3' parse
		// alike.
		string[] sa = line.Replace(" ", string.Empty).Split(';');
		
		MineConfig mc = new MineConfig();
		mc.levelNumber = levelNumber;
		// Floats are written with '.', so they are read the same whatever the system's culture.
		mc.tutorialNumber = int.Parse(sa[1]);
		
		mc.width = int.Parse(sa[2]);
		mc.height = int.Parse(sa[3]);
		mc.mountClicks = int.Parse(sa[4]);
		
		mc.useConnectedForTyping = bool.Parse(sa[5]);
		
		mc.chanceOfPusher = float.Parse(sa[6], CultureInfo.InvariantCulture);
		
		mc.wallPositions = new List<MineConfig.GridPos>();
		// An empty field yields an empty list; otherwise '1,2/3.5,0' gives two GridPos with type
		// -1.
		if(!string.IsNullOrEmpty(sa[7])) {
			string[] xys = sa[7].Split('/');
			foreach(var xy in xys) {
				mc.wallPositions.Add(new MineConfig.GridPos(
						float.Parse(xy.Split(',')[0], CultureInfo.InvariantCulture),
						float.Parse(xy.Split(',')[1], CultureInfo.InvariantCulture)
					));
			}
		}
		
		mc.deathFieldPositions = new List<MineConfig.GridPos>();
		if(!string.IsNullOrEmpty(sa[8])) {
			string[] xys = sa[8].Split('/');
			foreach(var xy in xys) {
				mc.deathFieldPositions.Add(new MineConfig.GridPos(
						float.Parse(xy.Split(',')[0], CultureInfo.InvariantCulture),
						float.Parse(xy.Split(',')[1], CultureInfo.InvariantCulture)
					));
			}
		}
		
		mc.colorChangerPositions = new List<MineConfig.GridPos>();
		// Color changer entries need a third integer, the color type; for example '4,1,2' gives x
		// 4, y 1, type 2.
		if(!string.IsNullOrEmpty(sa[9])) {
			string[] xys = sa[9].Split('/');
			foreach(var xy in xys) {
				mc.colorChangerPositions.Add(new MineConfig.GridPos(
						float.Parse(xy.Split(',')[0], CultureInfo.InvariantCulture),
						float.Parse(xy.Split(',')[1], CultureInfo.InvariantCulture),
						int.Parse(xy.Split(',')[2])
					));
			}
		}
		
		mc.blackHolePositions = new List<MineConfig.GridPos>();
		if(!string.IsNullOrEmpty(sa[10])) {
			string[] xys = sa[10].Split('/');
			foreach(var xy in xys) {
				mc.blackHolePositions.Add(new MineConfig.GridPos(
						float.Parse(xy.Split(',')[0], CultureInfo.InvariantCulture),
						float.Parse(xy.Split(',')[1], CultureInfo.InvariantCulture)
					));
			}
		}
		
		mc.wormHolePositions = new List<MineConfig.GridPos>();
		if(!string.IsNullOrEmpty(sa[11])) {
			string[] xys = sa[11].Split('/');
			foreach(var xy in xys) {
				mc.wormHolePositions.Add(new MineConfig.GridPos(
						float.Parse(xy.Split(',')[0], CultureInfo.InvariantCulture),
						float.Parse(xy.Split(',')[1], CultureInfo.InvariantCulture)
					));	
			}
		}
		
		mc.magneticFieldPositions = new List<MineConfig.GridPos>();
		if(!string.IsNullOrEmpty(sa[12])) {
			string[] xys = sa[12].Split('/');
			foreach(var xy in xys) {
				mc.magneticFieldPositions.Add(new MineConfig.GridPos(
						float.Parse(xy.Split(',')[0], CultureInfo.InvariantCulture),
						float.Parse(xy.Split(',')[1], CultureInfo.InvariantCulture)
					));	
			}
		}
		
		// Fields 13 to 22 are single values: unlock flag, border distance, five type chances,
		// solution count, difficulty and the search flag.
		mc.isUnlocked = bool.Parse(sa[13]);
		
		mc.distanceFromBorder = int.Parse(sa[14]);
		mc.chanceType0 = float.Parse(sa[15], CultureInfo.InvariantCulture);
		mc.chanceType1 = float.Parse(sa[16], CultureInfo.InvariantCulture);
		mc.chanceType2 = float.Parse(sa[17], CultureInfo.InvariantCulture);
		mc.chanceType3 = float.Parse(sa[18], CultureInfo.InvariantCulture);
		mc.chanceType4 = float.Parse(sa[19], CultureInfo.InvariantCulture);
		
		mc.minNumSolutions = int.Parse(sa[20]);
		
		mc.difficulty = int.Parse(sa[21]);
		
		mc.findSolutions = bool.Parse(sa[22]);
		
		mc.stones = new List<MineConfig.GridPos>();
		if(!string.IsNullOrEmpty(sa[23])) {
			string[] xys = sa[23].Split('/');
			foreach(var xy in xys) {
				Log.Write(xy);
				mc.stones.Add(new MineConfig.GridPos(
						float.Parse(xy.Split(',')[0], CultureInfo.InvariantCulture),
						float.Parse(xy.Split(',')[1], CultureInfo.InvariantCulture),
						int.Parse(xy.Split(',')[2])
					));
			}
		}
		
		mc.scores = new List<int>();
		// Thresholds are ','-separated and sorted ascending below, so '30,10,20' becomes [10, 20,
		// 30]; an empty field leaves the single -1.
		if(!string.IsNullOrEmpty(sa[24])) {
			string[] wantedScores = sa[24].Split(',');
			for(int i = 0; i < wantedScores.Length; ++i) {
				mc.scores.Add(int.Parse(wantedScores[i]));
			}
		}
		if(mc.scores.Count == 0) {
			mc.scores.Add(-1);
		}
		mc.scores = mc.scores.OrderBy(i => i).ToList();
		
		mc.solution1 = new List<MineConfig.GridPos>();
		mc.solution2 = new List<MineConfig.GridPos>();
		mc.solution3 = new List<MineConfig.GridPos>();
		// The field holds up to three solutions separated by '#', each a '/'-separated list of x,y
		// cells.
		if(!string.IsNullOrEmpty(sa[25])) {
			string[] solutionAndAlternative = sa[25].Split('#');
			
			string[] xys = solutionAndAlternative[0].Split('/');
			foreach(var xy in xys) {
				// Empty entries are skipped here, so a trailing '/' in the first solution is
				// accepted.
				if(xy != string.Empty) {
					mc.solution1.Add(new MineConfig.GridPos(
							float.Parse(xy.Split(',')[0], CultureInfo.InvariantCulture),
							float.Parse(xy.Split(',')[1], CultureInfo.InvariantCulture)
						));
				}
			}
			// A second or third solution is read only when it is not going to be searched for; a
			// missing '#' part throws IndexOutOfRangeException.
			if(mc.minNumSolutions > 1 && !mc.findSolutions) {
				xys = solutionAndAlternative[1].Split('/');
				foreach(var xy in xys) {
					mc.solution2.Add(new MineConfig.GridPos(
						float.Parse(xy.Split(',')[0], CultureInfo.InvariantCulture),
						float.Parse(xy.Split(',')[1], CultureInfo.InvariantCulture)
						));
				}
			}
			// With minNumSolutions 3 and findSolutions false, both the second and the third '#'
			// parts are read.
			if(mc.minNumSolutions > 2 && !mc.findSolutions) {
				xys = solutionAndAlternative[2].Split('/');
				foreach(var xy in xys) {
					mc.solution3.Add(new MineConfig.GridPos(
						float.Parse(xy.Split(',')[0], CultureInfo.InvariantCulture),
						float.Parse(xy.Split(',')[1], CultureInfo.InvariantCulture)
						));
				}
			}
		}
		
		return mc;
	}
}
