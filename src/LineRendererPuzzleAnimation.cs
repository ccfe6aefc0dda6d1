/*
 * Animates a LineRenderer in two phases set by progress, which is clamped to 0..2 and also runs
 * while editing. First a vertical stroke grows from the origin to lineLength. Then that stroke
 * folds, corner by corner, into a closed square with side lineLength/4. Awake and SetLineLengh
 * rebuild the corner list that the folding phase reads, and Update picks the phase each frame and
 * pushes the points to the renderer.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class LineRendererPuzzleAnimation : MonoBehaviour
{
	private LineRenderer _lineRenderer;

	public float progress;

	[SerializeField]
	private float lineLength;

	[SerializeField]
	private Vector3[] logicVertics;

	/// <summary>
	/// Weights for each folding stage, equal to the free arm's length in side units (3, 2, 1). The
	/// cumulative sums 0, 3, 5, 6, 6 over a total of 6 split the folding progress into 0-0.5,
	/// 0.5-5/6 and 5/6-1.
	/// </summary>
	protected float[] lengthProportion = new float[] {0, 3f, 2f, 1f, 0};

	/// <summary>
	/// Direction in degrees of the free arm at the start of each stage; entry index+1 is where
	/// stage index ends.
	/// </summary>
	protected float[] targetAngle = new float[] { 90, 90, 0, 270, 180 };

	private LineRenderer lineRenderer
	{
		get
		{
			if (_lineRenderer == null)
			{
				_lineRenderer = GetComponent<LineRenderer>();
			}

			return _lineRenderer;
		}
	}

	private void Awake()
	{
		// Rebuilds the corners from the serialized length, so any serialized logicVertics values
		// are replaced.
		SetLineLengh(lineLength);
	}

	public void SetLineLengh(float length)
	{
		lineLength = length;
		InitVertices();
	}

	private void InitVertices()
	{
		float c = lineLength / 4f;

		logicVertics = new Vector3[]
		{
			new Vector3(0, 0, 0),
			new Vector3(0, c, 0),
			new Vector3(c, c, 0),
			new Vector3(c, 0, 0),
			new Vector3(0, 0, 0),
		};
	}

	void Update()
	{
		progress = Mathf.Clamp(progress, 0f, 2);

		Vector3[] pos;
		if (progress <= 1)
		{
			pos = LerpLineGrowView(progress);
		}
		else
		{
			pos = LerpLineCloseView(progress - 1f);
		}

		lineRenderer.positionCount = pos.Length;
		lineRenderer.SetPositions(pos);
	}

	Vector3[] LerpLineGrowView(float progress)
	{
		return new Vector3[]
		{
			new Vector3(0, 0, 0),
			Vector3.up * lineLength * progress
		};
	}

	private float GetProportionLength(int index)
	{
		float length = 0;
		for (int i = 0; i <= index; i++)
		{
			length += lengthProportion[i];
		}

		return length;
	}

	private float proportionSum
	{
		get
		{
			return GetProportionLength(lengthProportion.Length - 1);
		}
	}

	Vector3[] LerpLineCloseView(float progress)
	{
		List<Vector3> result = new List<Vector3>();
		
		result.Add(logicVertics[0]);
		result.Add(logicVertics[1]);

		// The free arm starts at three sides, so the first side plus the arm equals lineLength and
		// matches the end of the grow phase. It shortens by one side for each corner passed.
		var localLength = lineLength * 3 / 4;
		int index = 1;
		float innerProgress = 0f;
		// At progress 0.25, index 1 gives t 0.5, so the 3-side arm from (0,c) points at 45
		// degrees. At progress 1 the last stage has equal bounds, InverseLerp returns 0, and the
		// loop stops with index 4 and adds no arm.
		while (true)
		{
			float t = GetInverseLerpParam(index - 1, index, progress);
			if (t < 1f)
			{
				innerProgress = t;
				break;
			}
			else if (t >= 1f)
			{
				result.Add(logicVertics[index + 1]);
				localLength -= lineLength / 4f;
				index++;
			}
		}

		if (index < logicVertics.Length - 1)
		{
			var lastVert = logicVertics[index];

			var angle = Mathf.LerpAngle(targetAngle[index], targetAngle[index + 1], innerProgress);

			var localProgress = Vector2FromAngle(angle) * localLength;

			var lerpPos = lastVert + new Vector3(localProgress.x, localProgress.y, 0);

			result.Add(lerpPos);
		}

		return result.ToArray();
	}

	public Vector2 Vector2FromAngle(float a)
	{
		a *= Mathf.Deg2Rad;
		return new Vector2(Mathf.Cos(a), Mathf.Sin(a));
	}

	private float GetInverseLerpParam(int indexA, int indexB, float progress)
	{
		float aT = GetProportionLength(indexA)/proportionSum;
		float bT = GetProportionLength(indexB)/ proportionSum;
		return Mathf.InverseLerp(aT, bT, progress);
	}
}
