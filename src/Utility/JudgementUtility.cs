/*
 * Tests whether a point lies inside a sprite's axis-aligned world rectangle.
 */
using UnityEngine;

namespace Utility
{
	public static class JudgementUtility
	{
		/// <summary>
		/// 点がスプライトのワールド矩形（worldPosition が中心、worldSize が大きさ）に入っているか。
		/// 表示・非表示は見ない。
		/// </summary>
		public static bool JudgementPointToSprite( Vector2 point, OTSprite sprite )
		{
			Vector2 center = sprite.worldPosition;
			// Abs keeps the test working when a size is negative. Edges count as inside, so centre
			// (0,0) with size (100,40) accepts x from -50 to 50 and y from -20 to 20.
			float halfW = Mathf.Abs( sprite.worldSize.x ) * 0.5f;
			float halfH = Mathf.Abs( sprite.worldSize.y ) * 0.5f;

			return ( point.x >= center.x - halfW && point.x <= center.x + halfW
				  && point.y >= center.y - halfH && point.y <= center.y + halfH );
		}
	}
}
