/*
 * Names two camera modeler profiles, 0 and 1; _3DSMAX needs its underscore because C# identifiers
 * cannot begin with a digit.
 */
namespace Astropong
{
    enum CameraModelerProfile
    {
        _DIRECTX = 0,
        _3DSMAX = 1
    }
}
