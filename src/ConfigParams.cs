/*
 * Holds ball, camera and physics tuning values in static fields that other code reads directly,
 * and draws an on-screen panel to adjust them. Start replaces the field initializers. Most values
 * get fixed numbers, while torquePower, gesturePower and the three apply flags are read from
 * UserPrefs, with the current values as defaults. Every panel click and every application pause
 * writes all thirteen panel values to UserPrefs through SaveValues.
 */
using UnityEngine;

public class ConfigParams : MonoBehaviour
{
    /// <summary>
    /// These initializers hold until a ConfigParams runs Start, which overrides several of them:
    /// camAngleVertical 22 becomes 20, forcePower 3 becomes 3.5 and ballDrag 0.2 becomes 0.1.
    /// </summary>
    public static float camDistance = 4;
    public static float camAngleVertical = 22;
    /// <summary>
    /// swipeForce and touchSensitivity, like the two Slippery values, are not set in Start, not
    /// saved and not shown in the panel, so they keep these initial values unless other code
    /// changes them.
    /// </summary>
    public static float swipeForce = 1;
    public static float ballMass = 5;
    public static float touchSensitivity = 1.5f;

    public static float forcePower = 3;
    public static float torquePower = 1f;
    public static float gesturePower = 1f;

    public static bool applyTorque = false;
    public static bool applyForce = true;
    public static bool applyGesturePower = false;

    public static float forcePowerAir = 3;
    public static float torquePowerAir = 1f;

    public static float forcePowerSlippery = 0.25f;
    public static float torquePowerSlippery = 1.5f;

    public static float gravity = -9.81f;

    public static float ballDrag = 0.2f;

    void Start()
    {
        // Saved values for ballMass, the camera, forcePower, the air powers, gravity and ballDrag
        // are not read back, so these fixed numbers win on every start.
        ballMass = 5f;
        camDistance = 4f;
        camAngleVertical = 20f;
        forcePower = 3.5f;
        // The current field value is the default when the key is missing, so torquePower stays 1
        // on a first run.
        torquePower = UserPrefs.getFloat("torquePower", torquePower);
        forcePowerAir = 0.4f;
        torquePowerAir = 0.3f;
        gesturePower = UserPrefs.getFloat("gesturePower", gesturePower);
        applyTorque = UserPrefs.getBool("applyTorque", applyTorque);
        applyForce = UserPrefs.getBool("applyForce", applyForce);
        applyGesturePower = UserPrefs.getBool("applyGesturePower", applyGesturePower);
        gravity = -9.81f;
        ballDrag = 0.1f;
    }

    /// <summary>
    /// Writes every panel value, including those that Start does not read back.
    /// </summary>
    void SaveValues()
    {
        UserPrefs.setFloat("ballMass", ballMass);
        UserPrefs.setFloat("camDistance", camDistance);
        UserPrefs.setFloat("camAngleVertical", camAngleVertical);
        UserPrefs.setFloat("forcePower", forcePower);
        UserPrefs.setFloat("torquePower", torquePower);
        UserPrefs.setFloat("forcePowerAir", forcePowerAir);
        UserPrefs.setFloat("torquePowerAir", torquePowerAir);
        UserPrefs.setFloat("gesturePower", gesturePower);
        UserPrefs.setBool("applyTorque", applyTorque);
        UserPrefs.setBool("applyForce", applyForce);
        UserPrefs.setBool("applyGesturePower", applyGesturePower);
        UserPrefs.setFloat("gravity", gravity);
        UserPrefs.setFloat("ballDrag", ballDrag);
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Saves only when the application is pausing, not when it resumes.
        if (pauseStatus)
        {
            SaveValues();
        }
    }

    /// <summary>
    /// The tuning panel: a row for each value SaveValues writes.
    /// </summary>
    void OnGUI()
    {
        // Float rows sit 45 px apart and bool rows 25 px apart; each row is drawn and its clicks
        // are handled in the same OnGUI pass.
        FloatControls(new Vector2(10, 10), "ballMass", ballMass, 0.5f, out ballMass);
        FloatControls(new Vector2(10, 55), "camDistance", camDistance, 0.5f, out camDistance);
        FloatControls(new Vector2(10, 100), "camAngleVertical", camAngleVertical, 1f, out camAngleVertical);
        FloatControls(new Vector2(10, 145), "forcePower", forcePower, 0.1f, out forcePower);
        FloatControls(new Vector2(10, 190), "torquePower", torquePower, 0.1f, out torquePower);
        FloatControls(new Vector2(10, 235), "forcePowerAir", forcePowerAir, 0.1f, out forcePowerAir);
        FloatControls(new Vector2(10, 280), "torquePowerAir", torquePowerAir, 0.1f, out torquePowerAir);
        FloatControls(new Vector2(10, 325), "gesturePower", gesturePower, 0.1f, out gesturePower);
        FloatControls(new Vector2(10, 370), "gravity", gravity, 0.5f, out gravity);
        FloatControls(new Vector2(10, 415), "ballDrag", ballDrag, 0.05f, out ballDrag);
        BoolControls(new Vector2(10, 460), "applyTorque ", applyTorque, out applyTorque);
        BoolControls(new Vector2(10, 485), "applyForce ", applyForce, out applyForce);
        BoolControls(new Vector2(10, 510), "applyGesturePower ", applyGesturePower, out applyGesturePower);
    }

    void FloatControls(Vector2 pos, string label, float currentValue, float step, out float targetVar)
    {
        // Nothing clamps the value: ten clicks of "-" on ballMass 5 with step 0.5 reach 0, and
        // further clicks go negative.
        float varToChange = currentValue;
        float buttonSize = 40;
        float labelHorizontalSpace = 100;
        float labelValueSpace = 60;

        // Both styles come from the same skin entry, so each label sets its own alignment just
        // before it is drawn.
        GUIStyle labelStyleMiddleRight = GUI.skin.GetStyle("Label");
        labelStyleMiddleRight.alignment = TextAnchor.MiddleRight;
        // With pos (10,10) the label spans x 10–110, "-" spans 110–150, the value 150–210 and "+"
        // 210–250.
        GUI.Label(new Rect(pos.x, pos.y, labelHorizontalSpace, buttonSize), label, labelStyleMiddleRight);

        if (GUI.Button(new Rect(pos.x + labelHorizontalSpace, pos.y, buttonSize, buttonSize), "-"))
        {
            varToChange -= step;
            // The out target is a static field passed by reference, so assigning it before
            // SaveValues lets the save write the new value.
            targetVar = varToChange;
            SaveValues();
        }
        if (GUI.Button(new Rect(pos.x + labelHorizontalSpace + buttonSize + labelValueSpace, pos.y, buttonSize, buttonSize), "+"))
        {
            varToChange += step;
            targetVar = varToChange;
            SaveValues();
        }

        GUIStyle labelStyleMiddleCenter = GUI.skin.GetStyle("Label");
        labelStyleMiddleCenter.alignment = TextAnchor.MiddleCenter;
        // Shows currentValue, so the effect of a click appears on the next OnGUI pass.
        GUI.Label(new Rect(pos.x + labelHorizontalSpace + buttonSize, pos.y, labelValueSpace, buttonSize), currentValue.ToString("f2"), labelStyleMiddleCenter);

        // An out parameter must be assigned on every path; with no click, this writes the
        // unchanged value back.
        targetVar = varToChange;
    }

    void BoolControls(Vector2 pos, string label, bool currentValue, out bool targetVar)
    {
        bool varToChange = currentValue;
        float singleButtonVerticalSpace = 20;
        float singleButtonHorizontalSpace = 180;

        // The caption joins the label and the bool, for example "applyForce True".
        if(GUI.Button(new Rect(pos.x, pos.y, singleButtonHorizontalSpace, singleButtonVerticalSpace), label+(currentValue.ToString())))
        {
            varToChange = !varToChange;
            targetVar = varToChange;
            SaveValues();
        }

        targetVar = varToChange;
    }
}
