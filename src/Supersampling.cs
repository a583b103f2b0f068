using UnityEngine;

/*    
 *    The Supersampling component is used to adjust the render resolution to the render target, without changing the monitor settings.
 *    The script is added to a camera and renders it at the target resolution whenever the screen is smaller than the target, otherwise at the native resolution.
 */

public class Supersampling : MonoBehaviour
{
    RenderTexture supersamplingRenderTexture;

    [SerializeField] Camera cameraToRender;

    /// <summary>
    /// The width is derived from the screen aspect. For example, 2160 at 16:9 gives 3840.
    /// </summary>
    [SerializeField] private int targetScreenHeight = 2160; // targetScreenWidth would be 3840, based on Screen.width / Screen.height ratio

    int lastScreenHeight;
    int lastScreenWidth;

    private void Awake()
    {
        UpdateRenderTexture();
    }
    private void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // Change the render resolution, if screen resolution changed
        if (Screen.height != lastScreenHeight || Screen.width != lastScreenWidth)
            UpdateRenderTexture();
        
        cameraToRender.targetTexture = supersamplingRenderTexture;
        cameraToRender.Render();        

        // The target is cleared before the blit so the camera returns to rendering to the screen
        // on the next pass.
        cameraToRender.targetTexture = null;
        Graphics.Blit(supersamplingRenderTexture, destination);
    }    

    private void OnDestroy()
    {
        if (supersamplingRenderTexture != null)
            Destroy(supersamplingRenderTexture);
    }

    private void UpdateRenderTexture()
    {
        lastScreenHeight = Screen.height;
        lastScreenWidth = Screen.width;

        int renderTargetHeight = 0;
        int renderTargetWidth = 0;

        // The render height is raised to the target only when the screen is shorter than the
        // target. Taller screens render at native size.
        if (lastScreenHeight < targetScreenHeight)
        {
            // In case target is bigger than native (most likely in-editor windows)
            float aspectRatio = (float)lastScreenWidth / lastScreenHeight;

            renderTargetHeight = targetScreenHeight;
            renderTargetWidth = (int)(targetScreenHeight * aspectRatio);
        }
        else
        {
            // In case target is smaller than native
            renderTargetHeight = lastScreenHeight;
            renderTargetWidth = lastScreenWidth;
        }

        Debug.Log("Original resolution: " + lastScreenWidth + "x" + lastScreenHeight);
        Debug.Log("Supersampled resolution: " + renderTargetWidth + "x" + renderTargetHeight);

        if (supersamplingRenderTexture != null)
        {
            supersamplingRenderTexture.Release();
            Destroy(supersamplingRenderTexture);
        }

        // The texture uses a 24-bit depth buffer so the camera can depth-test while rendering into
        // it.
        supersamplingRenderTexture = new RenderTexture(renderTargetWidth, renderTargetHeight, 24, RenderTextureFormat.ARGB32);
    }
}
