/*
 * Supplies a start time and a running current time. It prefers a date string fetched from
 * timeServerUrl and falls back to the device clock. Awake stores the instance and starts two
 * coroutines. One waits up to about five seconds for a reply, sets startTime and raises
 * Eventz.StartTimeAvailable. The other keeps re-requesting the server and refreshes now. The
 * static Now and StartTime read from the instance that Awake stored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TimeProvider : MonoBehaviour
{
    private DateTime startTime;
    private DateTime now;
    public string timeServerUrl = "http://time.example:9090";
    private static TimeProvider instance;

    void Awake(){
        instance = this;
        StartCoroutine(QueryStartTime());
        StartCoroutine(QueryCurrentTime());
    }

    IEnumerator QueryStartTime(){
        WWW www = new WWW(timeServerUrl);

        // One fixed wait plus up to four further one-second checks means a reply slower than about
        // five seconds is ignored, and the local clock is used instead.
        yield return new WaitForSeconds(1.0f);

        if (!www.isDone){
            yield return new WaitForSeconds(1.0f);
        }
        if (!www.isDone){
            yield return new WaitForSeconds(1.0f);
        }
        if (!www.isDone){
            yield return new WaitForSeconds(1.0f);
        }
        if (!www.isDone){
            yield return new WaitForSeconds(1.0f);
        }

        if (www.isDone){
            try {
                // A reply that arrives but cannot be parsed as a date also falls back to the local
                // clock.
                startTime = DateTime.Parse(www.text);
                Debug.Log("remote time: " + startTime);
            }
            catch {
                startTime = DateTime.Now;
                Debug.Log("local time: " + startTime);
            }
        }
        else {
            startTime = DateTime.Now;
            Debug.Log("local time: " + startTime);
        }

        Eventz.StartTimeAvailable();

        www.Dispose();
    }

    IEnumerator QueryCurrentTime(){
        WWW www = new WWW(timeServerUrl);
        // Until the reply arrives, now follows the local clock every half second. It is set before
        // the first yield, so Now already has a value right after Awake.
        while (!www.isDone){
            now = DateTime.Now;
            yield return new WaitForSeconds(0.5f);
        }

        if (www.isDone){
            try {
                // If parsing fails, now keeps the last local reading.
                now = DateTime.Parse(www.text);
            }
            catch {
            }
        }
        
        www.Dispose();

        // Each finished request starts the next one, so the server is queried continuously.
        StartCoroutine(QueryCurrentTime());
    }

    public static DateTime Now(){
        return instance.now;
    }
    public static DateTime StartTime(){
        return instance.startTime;
    }
}
