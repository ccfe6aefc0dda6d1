/*
 * Reveals the polyline _posProp each frame, also in edit mode, up to the fraction progress of the
 * total length _lengh, and hides the renderer when progress is 0.
 */
using UnityEngine;


[RequireComponent(typeof(LineRenderer))]
[ExecuteInEditMode]
public class LineRendererView : MonoBehaviour
{
    public float progress;

	[SerializeField]
	private Vector3[] _posProp;
	[SerializeField]
	private float _lengh;
	
	private LineRenderer _lineRenderer;
	private LineRenderer lineRenderer
	{
		get
		{
			if (_lineRenderer == null)
				_lineRenderer = GetComponent<LineRenderer>();
			return _lineRenderer;
		}
	}

	void Update()
	{
        progress = Mathf.Clamp01(progress);
		if (progress == 0)
		{
			lineRenderer.enabled = false;
			return;
		}
		else
		{
			lineRenderer.enabled = true;
		}

        float realLength = _lengh * progress;
        // Distance along the path to the end of the segment being drawn, assuming equal segments
        // of _lengh/(n-1). With 5 points, _lengh 4 and progress 0.3 this is 2.
        float lengthLocalPoint = _lengh * Mathf.CeilToInt(progress * (_posProp.Length-1)) / (_posProp.Length - 1);
		int i = 1;
		float length = 0;
		for (; i < _posProp.Length - 1; i++)
		{
			// The loop stops at the first segment whose end would reach realLength, or at the last
			// segment. i is then that segment's end index.
			float l = Vector3.Distance(_posProp[i - 1], _posProp[i]);
			if (length + l < realLength)
			{
				length += l;
			}
			else
			{
				break;
			}
		}

		// Copies the points up to the reached segment's start; the last slot holds a point partway
		// along that segment. In the example above, unit segments leave length 1 and i at 2, so
		// the tip sits 0.2 of the way from point 1 to point 2.
		var array = new Vector3[i + 1];
		for (int j = 0; j < array.Length - 1; j++)
		{
			array[j] = _posProp[j];
		}
		if (_lengh - length > 0 && array.Length > 1)
		{
			array[array.Length - 1] = Vector3.Lerp(_posProp[array.Length - 2], _posProp[array.Length - 1], (realLength - length) / (lengthLocalPoint - length));
		}
		else
		{
			array[array.Length - 1] = _posProp[array.Length - 1];
		}

		lineRenderer.positionCount = array.Length;
		lineRenderer.SetPositions(array);
	}
}
