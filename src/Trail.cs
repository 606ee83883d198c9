/*
 * Draws a LineRenderer trail behind the object while it runs. Each LateUpdate appends the current
 * position, drops the oldest point beyond nParts, and pulls older points in so that neighbours are
 * at most minDistance apart. MakeTrail starts the trail and MakeLong triples its length. Stop
 * shrinks minDistance toward zero, then resets and calls the callback; StopNow resets at once with
 * no callback.
 */
using UnityEngine;

public class Trail : MonoBehaviour {
	public LineRenderer line;
	public int nParts;
    public float minDistance;
    private System.Collections.Generic.List<Vector3> points;
    private System.Action cb;
    private bool run;
    private bool fadeOut;
    private Color color;
    private int baseNParts;
    private float origMinDistance;

	void Start(){
        points = new System.Collections.Generic.List<Vector3>();
        baseNParts = nParts;
        origMinDistance = minDistance;
	}

	void LateUpdate(){
            if (run){
                // The oldest point is dropped only at exactly nParts. After MakeLong raises
                // nParts, the list just grows to the new size.
                if (points.Count == nParts){
                    points.RemoveAt(0);
                }

                points.Add(gameObject.transform.position);

                // Walking from newest to oldest makes each moved point the anchor for the next
                // one. With minDistance 0.5, a point 2 units behind is pulled to 0.5 behind its
                // newer neighbour.
                for (int i = points.Count - 1; i > 0; i--) {
                    float dist = Vector3.Distance(points[i], points[i - 1]);
                    // change position of last element in line
                    if (dist > minDistance) {
                        Vector3 dir = (points[i - 1] - points[i]).normalized;
                        points[i - 1] = points[i] + dir * minDistance;

                        // in case there are more i's 
                        // they will follow
                    }
                }

                line.numPositions = points.Count;

                for (int i = 0; i < points.Count; i++){
                    line.SetPosition(i, points[i] + new Vector3(0, 0, -0.1f));
                }

                if (fadeOut){
                    // At 60 fps the factor is 25/60 ≈ 0.42, so about 58% of minDistance remains
                    // each frame. Starting from 0.5, it falls to 0.05 or below in about five
                    // frames, and then the trail is cleared and reset.
                    minDistance = Mathf.Lerp(minDistance, 0.0f, Time.deltaTime * 25);
                    if (minDistance <= 0.05f){
                        minDistance = origMinDistance;
                        run = false;
                        fadeOut = false;
                        points = new System.Collections.Generic.List<Vector3>();
                        line.enabled = false;
                        nParts = baseNParts;
                        // cb is called only after the reset, so the trail is already stopped when
                        // it runs.
                        cb();
                    }
                }
        }
	}

    public void MakeTrail(){
        if (!run){
            run = true;
            line.enabled = true;
        }
    }

    public void MakeLong(){
        nParts *= 3;
    }

    /// <summary>
    /// This only flags the fade. The trail ends in a later LateUpdate, and only while run is true;
    /// otherwise cb is never called.
    /// </summary>
    public void Stop(System.Action cb){
        this.cb = cb;
        fadeOut = true;
    }

    public void StopNow(){
        minDistance = origMinDistance;
        run = false;
        fadeOut = false;
        points = new System.Collections.Generic.List<Vector3>();
        line.enabled = false;
        nParts = baseNParts;
    }
}
