// Stand-in for Vuforia's CameraDevice: the device camera's flash torch, which keeps the mode it was set to.
namespace Vuforia
{
    public class CameraDevice
    {
        public static CameraDevice Instance { get; } = new CameraDevice();

        public bool FlashTorchMode { get; private set; }

        public bool SetFlashTorchMode(bool on)
        {
            FlashTorchMode = on;
            return true;
        }
    }
}
