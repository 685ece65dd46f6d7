/*
 * A single-line text field fed from the keyboard, with a blinking cursor placed after the last
 * character. The owner must call MyUpdate every frame. It reads the characters typed since the
 * previous frame, applies backspace and the length limit, and assigns the result through Text.
 * Text redraws the mesh and moves the cursor.
 */
using UnityEngine;

public class InputText : MonoBehaviour {
	const int maxCharacterLength = 12; //hardcoded limit
	/// <summary>
	/// Seconds the cursor stays shown, and also the seconds it stays hidden.
	/// </summary>
	const float carretTime = 0.5f;

	public tk2dTextMesh txtMesh;
	public tk2dTextMesh curs;

    private string text = string.Empty;
    private float timer;


	public string Text{
		get { return text;}
		set{
			text = value;
			txtMesh.text = text;
            SetCursPos();
		}
	}

    public bool Visible{
        set{
			curs.renderer.enabled = 
			txtMesh.renderer.enabled= value;
        }
    }

	public void MyUpdate() {
		ListenForKeyboardTextUpdate();
        // The timer runs from 0.5 down to -0.5 and is then reset, so the cursor shows for half a
        // second and hides for half a second.
        timer -= Time.deltaTime;
        if(timer>0)
        {
            curs.renderer.enabled = true;
        }
        else
        {
            curs.renderer.enabled = false;
        }
        if (timer < -carretTime)
        {
            timer = carretTime;
        }
	}

    void SetCursPos()
    {
        Bounds b = txtMesh.GetEstimatedMeshBoundsForString(text);
        // Extents are half the bounds size, so doubling gives the string's width and the cursor
        // sits just past the end of the text.
        curs.transform.position = txtMesh.transform.position + new Vector3(b.extents[0]*2 + 3, 3, 0);
        
    }

	#region Keyboard input
	void ListenForKeyboardTextUpdate() {
		bool refreshText = false;
		string changedText = text;
		foreach(char currentChar in Input.inputString) {
			if (currentChar == '\b') {
				// Handle backspace
				if (changedText.Length > 0) {
					changedText = changedText.Substring(0, changedText.Length - 1);
					refreshText = true;
				}
			}
			else if (currentChar == '\n' || currentChar == '\r') {
                // Handle line feed
                continue;
			}
			else {
				// Everything else
				if (currentChar != '\t' && currentChar != '\u001b' && changedText.Length < maxCharacterLength)
                {
					changedText += currentChar;
					refreshText = true;
				}
				else {
					// Ignore tab, escape character and prevent further characters being inserted beyond maxCharacterLength					
				}
			}
		}
		// Text is reassigned only when a character was added or removed, which avoids measuring
		// the string again every frame.
		if (refreshText) {
			Text = changedText;
		}
	}
	#endregion
}
