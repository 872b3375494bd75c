/*
 * Hands out one shared Skill per type, refreshing its ring sprites, segment and SkillInfo on every
 * request, and setting up the segment's look when one is given. Sprites are loaded from the
 * SkillRing resource folder once per name and kept in static dictionaries, so later lookups return
 * the same object.
 */
using UnityEngine;
using System.Collections.Generic;

public class Skill{
	public enum Type{
		None,
		Cancel,
		Freeze,
		Fever,
		FastRelease,
		Heal
	}
	public Type type;
	public SkillRingSegmentObj skillRingSegment;
	public Sprite ringSpriteOn;
	public Sprite ringSpriteOff;
	public SkillInfo skillInfo;

	/// <summary>
	/// Each type maps to a single instance, so a second GetSkill call for that type overwrites the
	/// fields set by the first.
	/// </summary>
	private static Dictionary<Type, Skill> skillDict = new Dictionary<Type, Skill>();
	private static Dictionary<string, Sprite> skillSegmentSpriteDict = new Dictionary<string, Sprite>();
	private static Dictionary<string, Sprite> skillIconSpriteDict = new Dictionary<string, Sprite>();
	private static Dictionary<string, Sprite> skillButtonIconSpriteDict = new Dictionary<string, Sprite>();

	public Skill(){
	}
	public Skill(Type type){
		this.type = type;
	}

	public static Skill GetSkill(Type skillType, int segmentIndex, int segmentCount, SkillRingSegmentObj skillRingSegment = null){
		if(!skillDict.ContainsKey(skillType)){
			skillDict.Add(skillType, new Skill(skillType));
		}
		skillDict[skillType].ringSpriteOn = GetSegmentSprite(true, skillType, segmentCount);
		skillDict[skillType].ringSpriteOff = GetSegmentSprite(false, skillType, segmentCount);
		skillDict[skillType].skillRingSegment = skillRingSegment;
		if(skillDict[skillType].skillRingSegment){
			Color segmentColor = new Color();
			// Segment colour depends on position and count: index 0 is always green. With three
			// segments, index 1 is purple and index 2 orange; with any other count the two swap.
			// Any other index keeps the default-constructed Color.
			switch(segmentIndex){
				case 0: segmentColor = Helper.GetSkillColorValue(TileInfo.Color.Green); break;
				case 1: 
					if(segmentCount == 3){
						segmentColor = Helper.GetSkillColorValue(TileInfo.Color.Purple);
					}else{
						segmentColor = Helper.GetSkillColorValue(TileInfo.Color.Orange);
					}
				break;
				case 2: 
					if(segmentCount == 3){
						segmentColor = Helper.GetSkillColorValue(TileInfo.Color.Orange);
					}else{
						segmentColor = Helper.GetSkillColorValue(TileInfo.Color.Purple);
					}
				break;
			}
			skillDict[skillType].skillRingSegment.Init(skillDict[skillType].ringSpriteOff, segmentColor, GetIconSprite(skillType));
		}
		// The segment count doubles as the level key, so every 3-segment ring of one type shares
		// the same SkillInfo.
		skillDict[skillType].skillInfo = SkillInfo.GetSkillInfo(skillType, segmentCount);
		Debug.Log("GetSkill " + skillType);
		return skillDict[skillType];
	}

	public static Sprite GetSegmentSprite(bool isOn, Skill.Type skillType, int segmentCount){
		// The name depends only on segmentCount, so on and off lookups for the same count return
		// the same sprite.
		string spriteName = "Skill_Ring_" + segmentCount;
		if(!skillSegmentSpriteDict.ContainsKey(spriteName)){
			skillSegmentSpriteDict.Add(spriteName, Resources.Load<Sprite>("SkillRing/" + spriteName));
		}
		return skillSegmentSpriteDict[spriteName];
	}

	private static Sprite GetIconSprite(Skill.Type skillType){
		string spriteName = "Skill_Icon_" + skillType;
		if(!skillIconSpriteDict.ContainsKey(spriteName)){
			skillIconSpriteDict.Add(spriteName, Resources.Load<Sprite>("SkillRing/" + spriteName));
		}
		return skillIconSpriteDict[spriteName];
	}

	public static Sprite GetButtonIconSprite(Skill.Type skillType){
		string spriteName = "Skill_ButtonIcon_" + skillType;
		if(!skillButtonIconSpriteDict.ContainsKey(spriteName)){
			skillButtonIconSpriteDict.Add(spriteName, Resources.Load<Sprite>("SkillRing/" + spriteName));
		}
		return skillButtonIconSpriteDict[spriteName];
	}
}

public class SkillInfo{
	public int duration = 8;

	/// <summary>
	/// Nested cache keyed by type, then by level. Each pair gets one SkillInfo, created on first
	/// request and reused after that.
	/// </summary>
	private static Dictionary<Skill.Type, Dictionary<int, SkillInfo>> skillInfoDict = new Dictionary<Skill.Type, Dictionary<int, SkillInfo>>();

	public SkillInfo(){
	}

	public static SkillInfo GetSkillInfo(Skill.Type type, int level){
		if(!skillInfoDict.ContainsKey(type)){
			skillInfoDict.Add(type, new Dictionary<int, SkillInfo>());
		}
		if(!skillInfoDict[type].ContainsKey(level)){
			skillInfoDict[type].Add(level, new SkillInfo());
		}
		return skillInfoDict[type][level];
	}
}
