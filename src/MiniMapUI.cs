/*
 * Loads a per-stage map texture on first use and draws it slightly transparent, centered
 * horizontally, then restores GUI depth and color.
 */
using System;
using UnityEngine;

public class MiniMapUI
{
	private Texture2D _stageMap;

	Texture2D StageMap
	{
		get
		{
			if(_stageMap == null)
			{
				// Cached after the first load, so it keeps the stage that was current at that
				// time.
				_stageMap = Resources.Load<Texture2D>("Stages/" + GameManager.Instance.Planet.ToString().ToLower() + "_map_" + GameManager.Instance.Stage);
			}

			return _stageMap;
		}
	}

	public void DrawMiniMap()
	{
		var prevDepth = GUI.depth;
		GUI.depth = 5;

		// For example, width 1920 gives a 960×540 map at x 480.
		float w = Screen.width/4;
		float width = Screen.width - w*2;
		float height = 0.5625f*width;

		// This puts 38% of the spare vertical space above the map.
		float y = (Screen.height - height) * 0.38f;

		GUI.color = new Color(1, 1, 1, 0.9f);
		GUI.DrawTexture ( new Rect (w, y, width, height), StageMap);

		GUI.color = Color.white;
		GUI.depth = prevDepth;
	}
}
