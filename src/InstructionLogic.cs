/*
 * Cross-fades two TextMeshPro labels. The info text is visible at start and is hidden after
 * initialTextShowTime. The instructions text fades in while the cursor is near the top edge of the
 * screen. Neither label fades in until the other is fully transparent, so they never show
 * together.
 */
using UnityEngine;
using TMPro;

public class InstructionLogic : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI instructionsText;
    [SerializeField] private TextMeshProUGUI instructionsInfoText;
    
    [SerializeField] private bool doShowInstructionsText;
    [SerializeField] private bool doShowInstructionsInfoText;
    
    [SerializeField] private float visibilityChangeTime = 1f;
    [SerializeField] private float initialTextShowTime = 2f;
    [SerializeField] private float topEdgeScreenPercentage = .05f;

    private void Awake()
    {
        instructionsInfoText.alpha = 1f;
        doShowInstructionsInfoText = true;

        instructionsText.alpha = 0f;
        doShowInstructionsText = false;
        
        // Invoke finds the method by its name string, so renaming TriggerHideInstructionInfoText
        // stops the info text from ever hiding.
        Invoke("TriggerHideInstructionInfoText", initialTextShowTime);
    }
    private void Update()
    {
        // Shows/Hides Instruction Text based on cursor position
        if (doShowInstructionsText && instructionsInfoText.alpha == 0f)
        {
            // Each frame adds deltaTime / visibilityChangeTime, so a full fade between 0 and 1
            // takes visibilityChangeTime seconds.
            instructionsText.alpha =
                Mathf.Clamp(instructionsText.alpha + Time.deltaTime / visibilityChangeTime, 0f, 1f);
        }
        else
        {
            instructionsText.alpha = Mathf.Clamp(instructionsText.alpha - Time.deltaTime / visibilityChangeTime, 0f, 1f);
        }
        
        // Shows/Hides Instruction Info Text
        if (doShowInstructionsInfoText && instructionsText.alpha == 0f)
        {
            instructionsInfoText.alpha =
                Mathf.Clamp(instructionsInfoText.alpha + Time.deltaTime / visibilityChangeTime, 0f, 1f);
        }
        else
        {
            instructionsInfoText.alpha = Mathf.Clamp(instructionsInfoText.alpha - Time.deltaTime / visibilityChangeTime,
                0f, 1f);
        }

        //Checks if mouse reaches Instruction Text Area
        if (Input.mousePosition.y >= Screen.height - (Screen.height * topEdgeScreenPercentage))
        {
            doShowInstructionsText = true;
        }
        else
        {
            doShowInstructionsText = false;
        }
    }

    private void TriggerHideInstructionInfoText()
    {
        doShowInstructionsInfoText = false;
    }
}
