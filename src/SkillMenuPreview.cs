using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SkillMenuPreview : MonoBehaviour
{
    public SkillMenuController skillMenuController;
    public Image previewImage;
    public Transform anchor;
    public Skill.Type skillType;
    public Skill.Type pendingSkillType;

    float targetFillAmount;
    float targetAngleZ;
    float targetAnchorAngleZ;
    RectTransform icon;

    // Use this for initialization
    void Start ()
    {
		
	}
	
    // Update is called once per frame
    void Update ()
    {
        // Cancels any rotation inherited from the turning parent, so the icon always stays upright
        // on screen.
        if (icon)
        {
            icon.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
        }
	}

    /// <summary>
    /// Takes on the pending skill and animates to the given fill and angles. The anchor turns only
    /// when the skill changed; a newly shown skill's icon is taken under the anchor, and a slot
    /// left empty gives its icon back once its slice has closed.
    /// </summary>
    public void SetPreview(float fillAmount, float angle, float anchorAngle)
    {
        bool isNeedAnchor = skillType != pendingSkillType;
        skillType = pendingSkillType;
        targetFillAmount = fillAmount;
        targetAngleZ = angle;
        targetAnchorAngleZ = anchorAngle;

        if (isNeedAnchor && skillType != Skill.Type.None)
        {
            icon = skillMenuController.GetSkillIcon(skillType);
            icon.SetParent(anchor, false);
        }
        StartCoroutine(SetPreviewRoutine(isNeedAnchor));
    }

    IEnumerator SetPreviewRoutine(bool isNeedAnchor)
    {
        yield return StartCoroutine(UpdatePreviewRoutine(isNeedAnchor));
        if (skillType == Skill.Type.None && icon)
        {
            OnFinishedPreview();
        }
    }

    /// <summary>
    /// Animates the preview's own rotation, the anchor's rotation (only when isNeedAnchor) and the
    /// fill amount from their current values to the stored targets. At step 2.0 the run takes about
    /// half a second.
    /// </summary>
    IEnumerator UpdatePreviewRoutine(bool isNeedAnchor)
    {
        // The start values are read before the first yield, so the lerps begin from the pose at
        // the moment of the call.
        float startFillAmount = previewImage.fillAmount;
        float startAngleZ = transform.localEulerAngles.z;
        float startAnchorAngleZ = anchor.localEulerAngles.z;

        yield return null;

        float step = 2.0f;
        for (float t = 0.0f; t < 1.0f; )
        {
            // t can pass 1 on the last frame. Lerp and LerpAngle clamp t, so the final frame lands
            // on the targets rather than beyond them.
            t += step * Time.deltaTime;
            // LerpAngle takes the shortest way round, so going from 350 to 10 turns 20 degrees,
            // not 340.
            transform.localEulerAngles = new Vector3(0.0f, 0.0f, Mathf.LerpAngle(startAngleZ, targetAngleZ, t));
            if (isNeedAnchor)
            {
                anchor.localEulerAngles = new Vector3(0.0f, 0.0f, Mathf.LerpAngle(startAnchorAngleZ, targetAnchorAngleZ, t));
            }
            previewImage.fillAmount = Mathf.Lerp(startFillAmount, targetFillAmount, t);

            yield return null;
        }
    }

    /// <summary>
    /// Hands the icon back to the controller and clears the local reference, which stops the
    /// upright correction in Update. The anchor is then snapped to its exact target angle.
    /// </summary>
    void OnFinishedPreview()
    {
        skillMenuController.CollectSkillIcon(icon);
        icon = null;
        anchor.localEulerAngles = new Vector3(0.0f, 0.0f, targetAnchorAngleZ);
    }
}
