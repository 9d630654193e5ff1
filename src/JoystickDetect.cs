/*
 * Shows gamepad input on screen for testing. Each frame, Update lists the buttons newly pressed on
 * joysticks 1 to 3 and counts how many buttons are held down. OnGUI prints that list along with
 * the mouse position. Holding more than four buttons at once loads scene 2.
 */
using System.Collections.Generic;
using UnityEngine;

public class JoystickDetect : MonoBehaviour {
    [System.Serializable]
    public class InputData
    {
        public int JoyStick;
        public int Button;
        public InputData(int JoystickNum, int ButtonNum)
        {
            JoyStick = JoystickNum;
            Button = ButtonNum;
        }
    }
    public List<InputData> ID;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        ID.Clear();
        // Counts the buttons held this frame across all three joysticks, in both button ranges.
        int ButtonDownCount = 0;

        for (int JoystickNum = 1; JoystickNum < 4; JoystickNum++)
        {
            for (int ButtonNum = 0; ButtonNum < 5; ButtonNum++)
            {
                if (Input.GetButtonDown("J" + JoystickNum.ToString() + "B" + ButtonNum.ToString()))
                {
                    int Button = ButtonNum;
                    if (ButtonNum >=15)
                    {
                        Button -= 15;
                    }
                    ID.Add(new InputData(JoystickNum, Button));
                    Debug.Log("J" + JoystickNum.ToString() + "B" + Button.ToString());
                }

                if (Input.GetButton("J" + JoystickNum.ToString() + "B" + ButtonNum.ToString()))
                {
                    if (ButtonNum >= 15)
                    {
                        ButtonNum -= 15;
                    }
                    ButtonDownCount++;
                    
                }

            }

            // Covers buttons 15 to 18, folded onto 0 to 3; button 19 is not polled here.
            for (int ButtonNum = 15; ButtonNum < 19; ButtonNum++)
            {
                if (Input.GetButtonDown("J" + JoystickNum.ToString() + "B" + ButtonNum.ToString()))
                {
                    int Button = ButtonNum;
                    if (Button >= 15)
                    {
                        Button -= 15;
                    }
                    // Stored and logged folded, e.g. J2B17 as J2B2.
                    ID.Add(new InputData(JoystickNum, Button));
                    Debug.Log("J" + JoystickNum.ToString() + "B" + Button.ToString());
                }

                if (Input.GetButton("J" + JoystickNum.ToString() + "B" + ButtonNum.ToString()))
                {
                    int Button = ButtonNum;
                    if (Button >= 15)
                    {
                        Button -= 15;
                    }
                    ButtonDownCount++;
                    
                }

            }


        }
        // More than two held buttons or more than eight new presses empties the list, so chords
        // show nothing on screen. For example, three held buttons clear the list, and five held
        // buttons also trigger the scene load below.
        if (ButtonDownCount > 2 || ID.Count > 8)
        {
            ID.Clear();
        }
        if (ButtonDownCount > 4)
        {
            Application.LoadLevel(2);
        }
    }

    void OnGUI()
    {
        if (ID.Count > 0)
        {

            for (int i = 0; i < ID.Count; i++)
            {
                Debug.Log("J" + ID[i].JoyStick.ToString() + "B" + ID[i].Button.ToString());
                // Each joystick gets its own column 100 pixels wide and each entry its own
                // 40-pixel row, e.g. joystick 2 at index 1 lands at x 221, y 60.
                GUI.Label(new Rect(20 + 100 * ID[i].JoyStick + 1, 20 + 40 * i, 200, 40), "Joystick" + ID[i].JoyStick.ToString() + "Button" + ID[i].Button.ToString());
            }
        }
        GUI.Label(new Rect(400, 20, 200, 40), Input.mousePosition.ToString());
    }
}
