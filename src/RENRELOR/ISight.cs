/*
 * ISender that exposes the sight's position, a percent value and its colour.
 */
using UnityEngine;

namespace RENRELOR
{
	public interface  ISight : ISender
	{
		Vector3 Position { get; }

		float Percent { get; }

		Color ColorSight { get; }
	}
}
