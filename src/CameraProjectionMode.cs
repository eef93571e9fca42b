namespace Astropong
{
    /// <summary>
    /// Lists two camera projection modes, Perspectic as 0 and Orthographic as 1.
    /// </summary>
    enum CameraProjectionMode
    {
        Perspectic=0,
        Orthographic =1
        
    }
}
