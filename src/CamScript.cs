/*
 * Moves the camera back and forth along a spline through ControllPoints while it looks at the
 * matching point of a spline through LookAtPoints. Awake samples both splines once with
 * Spline.GetSplinePoints. In edit mode, Update resamples and draws them every frame so they follow
 * edits to the points. In play mode, FixedUpdate advances one sample per physics tick and reverses
 * at either end.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class CamScript : MonoBehaviour 
{
    public int PointsPerSegment = 50;
    public List<Transform> ControllPoints;
    public List<Transform> LookAtPoints;

    private List<Vector3> _splinePoints;
    private List<Vector3> _splineLookAtPoints;
    private int _currentIndex;
	private int delta = 1;

    void Awake ()
    {
        if (Application.isPlaying)
        {
            // During play, the marker objects are hidden so only the path they define is used.
            foreach (Transform t in ControllPoints)
            {
                t.gameObject.renderer.enabled = false;
            }
            foreach (Transform t in LookAtPoints)
            {
                t.gameObject.renderer.enabled = false;
            }
        }

        Spline spline = new Spline();
        List<Vector3> controllPointsPositions = new List<Vector3>();
        for (int i = 0; i < ControllPoints.Count; ++i)
        {
            controllPointsPositions.Add(ControllPoints[i].position);
        }
        _splinePoints = spline.GetSplinePoints(controllPointsPositions, PointsPerSegment);

        List<Vector3> lookAtControllPointsPositions = new List<Vector3>();
        for (int i = 0; i < LookAtPoints.Count; ++i)
        {
            lookAtControllPointsPositions.Add(LookAtPoints[i].position);
        }
        _splineLookAtPoints = spline.GetSplinePoints(lookAtControllPointsPositions, PointsPerSegment);
    }

    // Update is called once per frame
    void Update()
    {
        if (Application.isPlaying)
        {
            return;
        }

        List<Vector3> controllPointsPositionsInner = new List<Vector3>();
        for (int i = 0; i < ControllPoints.Count; ++i)
        {
            controllPointsPositionsInner.Add(ControllPoints[i].position);
        }
        Spline spline = new Spline();
        _splinePoints = spline.GetSplinePoints(controllPointsPositionsInner, PointsPerSegment);
        for (int i = 1; i < _splinePoints.Count; ++i)
        {
            Debug.DrawLine(_splinePoints[i - 1], _splinePoints[i], Color.white);
        }

        List<Vector3> lookAtControllPointsPositions = new List<Vector3>();
        for (int i = 0; i < LookAtPoints.Count; ++i)
        {
            lookAtControllPointsPositions.Add(LookAtPoints[i].position);
        }
        _splineLookAtPoints = spline.GetSplinePoints(lookAtControllPointsPositions, PointsPerSegment);
        for (int i = 1; i < _splineLookAtPoints.Count; ++i)
        {
            Debug.DrawLine(_splineLookAtPoints[i - 1], _splineLookAtPoints[i], Color.white);
        }
    }

    void FixedUpdate()
    {
        if (!Application.isPlaying)
        {
            return;
        }
        if (_splinePoints == null || _splinePoints.Count == 0)
        {
            return;
        }

		// The index runs one past either end before this check pulls it back and flips the
		// direction. With 3 samples, the order is 0, 1, 2, 2, 1, 0, 0, 1, so each end is held for
		// two ticks.
		if (_currentIndex == _splinePoints.Count)
		{
			_currentIndex = _splinePoints.Count - 1;
			delta = -delta;
		}
		else if (_currentIndex == -1)
		{
			_currentIndex = 0;
			delta = -delta;
		}

        transform.position = _splinePoints[_currentIndex];
        // Uses the same index into the look-at samples, so that list must be at least as long as
        // _splinePoints.
        transform.LookAt(_splineLookAtPoints[_currentIndex]);

        _currentIndex += delta;
    }
}
