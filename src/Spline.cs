using System;
using System.Collections.Generic;
using UnityEngine;


	/// <summary>
	/// Catmull-Rom spline sampler: the matrix M below is the standard Catmull-Rom basis scaled by
	/// 2, and the 0.5 factors in the T row undo that scaling.
	/// </summary>
	public class Spline
	{
		// Spline instantiation function
		
		private float[,] M;
	
		public Spline()
		{
			M = new float[,] {{0f,2f,0f,0f},{-1f,0f,1f,0f},{2f,-5f,4f,-1f},{-1f,3f,-3f,1f}};
		}
		
		// Returns spline points
		public List<Vector3> GetSplinePoints(List<Vector3> controllPoints, int pointsPerSegment)
		{
			List<Vector3> returnPoints = new List<Vector3>();
			
			int controllPointsCount = controllPoints.Count;
			int startI = 1;
			int endI = controllPointsCount - 3;
			
			if (controllPointsCount == 2)
			{
				//if only two control points are given, linearily level the spline.
				List<Vector3> additionalPoints = GetSplinePointsInSegment(controllPoints[0], controllPoints[0],controllPoints[1], controllPoints[1], pointsPerSegment);
				returnPoints.AddRange(additionalPoints);
			}
	
			if (controllPointsCount >= 3)
			{
				//draw first point
				List<Vector3> additionalPoints = GetSplinePointsInSegment(controllPoints[0], controllPoints[0],controllPoints[1], controllPoints[2], pointsPerSegment);
				returnPoints.AddRange(additionalPoints);		
			}
			
			// Interior segments run from point i to i+1, using i-1 and i+2 as tangent neighbours;
			// with 3 points endI is 0, so this loop is skipped and only the two end segments are
			// drawn.
			for (int i = startI; i <= endI; i++)
			{
				List<Vector3> additionalPoints = GetSplinePointsInSegment(controllPoints[i - 1], controllPoints[i], controllPoints[i + 1], controllPoints[i + 2], pointsPerSegment);
				returnPoints.AddRange(additionalPoints);				
			}
	
			// The last segment duplicates the final point as its own outer neighbour, mirroring
			// the first segment, so the curve reaches the last control point.
			if (controllPointsCount >= 3)
			{
				//draw last point
				List<Vector3> additionalPoints = GetSplinePointsInSegment(controllPoints[controllPointsCount - 3], controllPoints[controllPointsCount - 2],controllPoints[controllPointsCount - 1], controllPoints[controllPointsCount - 1], pointsPerSegment);
				returnPoints.AddRange(additionalPoints);		
			}
			
			return returnPoints;			
		}
	
		// Returns spline segment points
		private List<Vector3> GetSplinePointsInSegment(Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4, int pointsPerSegment)
		{
			List<Vector3> returnPoints = new List<Vector3>();
	
			float[,] G = new float[,] {{p1.x, p1.y, p1.z},{p2.x, p2.y, p2.z},{p3.x, p3.y, p3.z},{p4.x, p4.y, p4.z}};
			float[,] GM = MultiplyMatrix(M, G);
			
			// pointsPerSegment must be positive.
			float slice = 1f / pointsPerSegment;
			
			// t is counted in whole steps, so the segment's end point t = 1 is always sampled; each
			// segment starts at its own t = 0, so every joint appears twice.
			for (int i = 0; i <= pointsPerSegment; i++)
			{
				float t = i * slice;
				float t2 = t * t;
				float t3 = t2 * t;
				float[,] T = new float[,] {{0.5f, (t / 2f), (t2 / 2f), (t3 / 2f)}};
				
				float[,] TGM = MultiplyMatrix(T, GM);				 
				Vector3 lineVec = new Vector3(TGM[0,0],TGM[0,1],TGM[0,2]);
				returnPoints.Add(lineVec);
			}
			return returnPoints;
		}
		
		//multiplies matrix a and matrix b
		private float[,] MultiplyMatrix(float[,] a, float[,] b)
		{
			// Rows times columns must agree; a 1x4 by 4x3 product gives the 1x3 point, a 4x4 by
			// 4x3 product gives GM.
			if(a.GetLength(1) == b.GetLength(0))
			{
				float[,] ret = new float[a.GetLength(0), b.GetLength(1)];
				for(int x=0; x<ret.GetLength(0); x++)
	            {
	                for(int y=0;y<ret.GetLength(1);y++)
	                {
	                    ret[x,y] = 0;
	                    for(int z=0;z<a.GetLength(1);z++)
	                    {
						ret[x,y] += a[x,z] * b[z,y];
	                    }
	                }
				}
				
				return ret;
			}
	
	        throw new Exception("matmul");
	    }
	}
