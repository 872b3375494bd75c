/*
 * Ring of skill segments around a touch point: each game start rebuilds it from
 * GameData.selectedSkills, one segment and one button per chosen skill. While the player holds,
 * CheckCast maps the touch's distance and angle from the ring centre to a segment. Releasing or
 * pressing a skill button consumes that skill: its button hides, its segment shrinks away, and the
 * rest are spread evenly again with new angle bounds. angleOffset and angleSegment are the state
 * shared between arranging and hit-testing, and SetAngleOffset must follow every rearrangement.
 */
using UnityEngine;
using System.Collections.Generic;

using DG.Tweening;

public class SkillRingObj : MonoBehaviour
{
	public SkillRingSegmentObj skillRingSegmentPrefab;
	public List<UISkillButton> skillButtonList;

	List<Skill> skillList;
	Skill currentHoldingSkill;

	float angleOffset; // change angle to let position on segment center
	float angleSegment;

	void Start()
	{
		skillList = new List<Skill>();

		AddListener();
	}

	void OnDestroy()
	{
		RemoveListener();
	}

	public void Init()
	{
		List<Skill.Type> selectedSkills = GameData.selectedSkills;
		// Only entries other than None count as segments.
		int segmentCount = selectedSkills.FindAll(x => x != Skill.Type.None).Count;

		// ring
		float angleStep = segmentCount > 0 ? 360/segmentCount : 0;
		float angleZ = 0;

		// change item 2, 3
		if(segmentCount == 3)
		{
			// With three skills, the entries at positions 1 and 2 of the list read from
			// GameData.selectedSkills are swapped before the segments are built.
			Skill.Type temp = selectedSkills[1];
			selectedSkills[1] = selectedSkills[2];
			selectedSkills[2] = temp;
		}

		// Segments from the previous game are destroyed at once before new ones are made.
		foreach (var skill in skillList) {
			skill.skillRingSegment.Destroy();
		}
			
		foreach (var button in skillButtonList) {
			button.gameObject.SetActive(false);
		}

		skillList.Clear();

		int buttonIndex = 0;
		// buttonIndex moves only for skills that are not None, so it stays equal to the skill's
		// index in skillList.
		for (int i=0; i<selectedSkills.Count; i++) 
		{
			if(selectedSkills[i] == Skill.Type.None)
				continue;
			
			SkillRingSegmentObj skillRingSegment = Instantiate(skillRingSegmentPrefab);

			skillRingSegment.ResetTransform(transform, angleZ);
			// The skill keeps its index in the full selection, including None entries.
			skillList.Add(Skill.GetSkill(selectedSkills[i], i, segmentCount, skillRingSegment));
			angleZ += angleStep;

			skillButtonList[buttonIndex].gameObject.SetActive(true);
			skillButtonList[buttonIndex].Init(selectedSkills[i], skillList[buttonIndex].skillRingSegment.renderer.color);
			buttonIndex++;
		}

		SetAngleOffset(segmentCount);
	}

	public void Show(Vector2 position)
	{
		transform.position = position;
		transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
	}

	/// <summary>
	/// Updates the skill under the finger while it is held, or null outside any segment.
	/// </summary>
	public void Holding(Vector2 position)
	{
		currentHoldingSkill = CheckCast(position);
	}

	public void Dismiss()
	{
		transform.DOScale(Vector3.zero, 0.3f);
	}

	/// <summary>
	/// The ring closes whatever the result. A Cancel skill is returned but not consumed.
	/// </summary>
	public Skill DismissWithCast(Vector2 position)
	{
		Dismiss();

		currentHoldingSkill = null;

		Skill skill = CheckCast(position);

		if(skill != null && skill.type != Skill.Type.Cancel)
		{
			ConsumeSkill(skill);
		}
			
		return skill;
	}

	/// <summary>
	/// Cast through a button rather than the ring; this returns null if the type is not on the
	/// ring.
	/// </summary>
	public Skill SkillButtonCast(Skill.Type skillType)
	{
		// skill cast
		Skill skill = skillList.Find(x => x.type == skillType);

		if(skill != null && skill.type != Skill.Type.Cancel)
		{
			ConsumeSkill(skill);
		}

		return skill;
	}



	void AddListener()
	{
		GameController.onGameStateChanged += OnGameStateChanged;
	}

	void RemoveListener()
	{
		GameController.onGameStateChanged -= OnGameStateChanged;
	}

	/// <summary>
	/// Two segments give a 90 degree offset with 180 degree wedges, three give 60 with 120. Any
	/// other count uses one 360 degree wedge.
	/// </summary>
	void SetAngleOffset(int segmentCount)
	{
		switch (segmentCount)
		{
		case 0:
		case 1:
			angleOffset = 0;
			angleSegment = 360;
			break;
		case 2:
			angleOffset = 90;
			angleSegment = 180;
			break;
		case 3:
			angleOffset = 60;
			angleSegment = 120;
			break;
		default:
			angleOffset = 0;
			angleSegment = 360;
			break;
		}
	}

	Skill CheckCast(Vector2 position)
	{
		float distance = Vector2.Distance(transform.position, position);
		float angle = Helper.Vector2Angle(transform.position, position, -Vector3.up);

		// The offset shifts the angle so segment bounds start at zero and wrap back below 360.
		angle += angleOffset;
		if(angle > 360)
		{
			angle -= 360;
		}

		// Touches within 50 units of the centre select nothing.
		if(distance > 50)
		{
			float angle_right = angleSegment;
			// Each skill owns the wedge up to its cumulative bound. With three segments, an angle
			// of 100 plus the 60 offset is 160, which passes 120 and falls in the second skill's
			// wedge.
			foreach (var skill in skillList)
			{
				if(angle <= angle_right)
				{
					return skill;
				}

				angle_right += angleSegment;
			}
		}

		return null;
	}

	/// <summary>
	/// Hides the button with the skill's type, shrinks the segment away, and spreads the remaining
	/// segments evenly with sprites for the new count.
	/// </summary>
	void ConsumeSkill(Skill skill)
	{
		// button
		skillButtonList.Find(x => x.skillType == skill.type).gameObject.SetActive(false);

		// ring
		skillList.Remove(skill);
		skill.skillRingSegment.ConsumeDestroy();

		int segmentCount = skillList.Count;
		float angleZ = 0;
		float angleStep = segmentCount > 0 ? 360/segmentCount : 0;
		for (int i=0; i<skillList.Count; i++) 
		{
			skillList[i].skillRingSegment.Arrange(angleZ, Skill.GetSegmentSprite(true, skillList[i].type, segmentCount));
			angleZ += angleStep;
		}

		// The hit-test bounds must match the new count or CheckCast would pick the wrong wedge.
		SetAngleOffset(segmentCount);
	}

	#region Game Controll
	/// <summary>
	/// A move into Playing rebuilds the ring from the current selection.
	/// </summary>
	public void OnGameStateChanged(GameState lastState, GameState nextState)
	{
		if(nextState == GameState.Playing)
		{
			Init();
		}
	}
	#endregion
}
