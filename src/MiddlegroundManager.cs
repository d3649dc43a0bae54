/*
 * The middle parallax layer (GameManager.SecondPlan). Its elements are children of this object,
 * which moves with the camera. When the camera moves by d along x, the visible elements move by
 * -d * middlegroundCycleSpeed of the current environment (1 : they look fixed in the world, less :
 * they look farther). An element that has passed leftLimit is hidden; when the right end of the
 * last element comes inside rightLimit, the next element of the current environment
 * (EnvironmentConfig.GetNextMiddlegroundElement) is shown after it. AdaptToCurrentLevel switches the
 * environment (the old elements scroll out, the new ones come in), Reset fills the view again.
 */
using UnityEngine;
using System.Collections.Generic;

public class MiddlegroundManager : MonoBehaviour
{
	public Transform movingCameraTransform;
	public float leftLimit = -40f;
	public float rightLimit = 40f;

	private EnvironmentManager.EnvironmentConfig currentEnvironmentConfig;
	private List<MiddlegroundElement> visibleElements = new List<MiddlegroundElement>();
	private Vector3 previousCameraPosition;

	void Start()
	{
		previousCameraPosition = movingCameraTransform.position;
	}

	public void AdaptToCurrentLevel()
	{
		currentEnvironmentConfig = EnvironmentManager.manager.currentEnvironmentConfig;
	}

	public void Reset()
	{
		for (int i = 0; i < visibleElements.Count; i++)
		{
			visibleElements[i].Hide();
		}
		visibleElements.Clear();

		previousCameraPosition = movingCameraTransform.position;

		FillView(leftLimit);
	}

	void LateUpdate()
	{
		if (currentEnvironmentConfig == null)
			return;

		float cameraDisplacementX = movingCameraTransform.position.x - previousCameraPosition.x;
		previousCameraPosition = movingCameraTransform.position;

		float scroll = cameraDisplacementX * currentEnvironmentConfig.middlegroundCycleSpeed;
		for (int i = visibleElements.Count - 1; i >= 0; i--)
		{
			MiddlegroundElement element = visibleElements[i];
			Vector3 localPosition = element.transform.localPosition;
			localPosition.x -= scroll;
			element.transform.localPosition = localPosition;

			if (localPosition.x + element.width < leftLimit)
			{
				element.Hide();
				visibleElements.RemoveAt(i);
			}
		}

		float nextX = leftLimit;
		if (visibleElements.Count > 0)
		{
			MiddlegroundElement last = visibleElements[visibleElements.Count - 1];
			nextX = last.transform.localPosition.x + last.width;
		}
		FillView(nextX);
	}

	// shows elements one after the other from x (left end of the first one) up to rightLimit
	private void FillView(float x)
	{
		while (x < rightLimit && HasHiddenElement())
		{
			MiddlegroundElement element = currentEnvironmentConfig.GetNextMiddlegroundElement();
			Vector3 localPosition = element.transform.localPosition;
			localPosition.x = x;
			element.transform.localPosition = localPosition;
			element.Show();
			visibleElements.Add(element);

			x += element.width;
		}
	}

	private bool HasHiddenElement()
	{
		for (int i = 0; i < currentEnvironmentConfig.middlegroundElements.Length; i++)
		{
			if (!currentEnvironmentConfig.middlegroundElements[i].isVisible)
				return true;
		}
		return false;
	}
}
