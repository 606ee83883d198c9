using System;
using UnityEngine;

/// <summary>Starts the game at the main menu and plays the commands read from standard input.</summary>
static class Program {
	static void Main() {
		Host.Start();
		Console.WriteLine("commands: wait S | tap NAME [N] | tap X Y | cell X Y | drag X1 Y1 X2 Y2 | wheel AMOUNT | key KEY [shift|ctrl] | type NAME TEXT | show | quit");
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null && Host.Execute(line)) { }
	}
}
