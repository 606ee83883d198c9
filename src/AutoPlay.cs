/*
 * Plays a level's stored solutions by key while on is set. Shift with 1, 2 or 3 taps solution one
 * to three at one-second steps, and the bare digit does the same at 0.1-second steps. Ctrl+Z
 * undoes a move and Ctrl+R loads scene 1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using
	UnityEngine.SceneManagement;
public class AutoPlay : MonoBehaviour {

	public Board board;
	// Set in the scene; the keys do nothing while it is off.
	public bool on;
	private bool played;

	void Update() {

		if (on && Input.GetKeyDown(KeyCode.Alpha1) && Input.GetKey (KeyCode.LeftShift)) {
			StartCoroutine(Play(board.mine.config.solution1, 1f));
		} else if (on && Input.GetKeyDown(KeyCode.Alpha2) && Input.GetKey (KeyCode.LeftShift)) {
			StartCoroutine(Play(board.mine.config.solution2, 1f));
		} else if (on && Input.GetKeyDown(KeyCode.Alpha3) && Input.GetKey (KeyCode.LeftShift)) {
			StartCoroutine(Play(board.mine.config.solution3, 1f));
		} else if (on && Input.GetKeyDown(KeyCode.Alpha1)) {
			StartCoroutine(Play(board.mine.config.solution1, 0.1f));
		} else if (on && Input.GetKeyDown(KeyCode.Alpha2)) {
			StartCoroutine(Play(board.mine.config.solution2, 0.1f));
		} else if (on && Input.GetKeyDown(KeyCode.Alpha3)) {
			StartCoroutine(Play(board.mine.config.solution3, 0.1f));
		} else if (on && Input.GetKeyDown(KeyCode.Z) && Input.GetKey (KeyCode.LeftControl)) {
			GameManager.UndoLastMove(true);
		} else if (on && Input.GetKeyDown(KeyCode.R) && Input.GetKey (KeyCode.LeftControl)) {
			SceneManager.LoadSceneAsync(1);
		}
	}

	IEnumerator Play(List<MineConfig.GridPos> solution, float delay = 0.1f){

		yield return new WaitForSeconds(0);

		int i = 0;

		// For each solution cell, every living holder at that x and y with a TriggerOnClick is
		// triggered, with a wait after each trigger; a cell with no such holder is skipped without
		// a wait.
		while (i < solution.Count) {
			foreach (GridAwareHolder gah in board.gridAwareHolders) {
				if(!gah.ga.dead && solution[i].x == gah.ga.x && solution[i].y == gah.ga.y && gah.gameObject.GetComponent<TriggerOnClick>()){

					gah.gameObject.GetComponent<TriggerOnClick>().Trigger();

					yield return new WaitForSeconds(delay);
				}
			}
			
			i++;
		}
	}
}
