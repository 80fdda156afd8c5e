/*
 * Judges the running GPU weak when SystemInfo.graphicsDeviceName contains any entry from a fixed
 * list, logging the detected name and any match.
 */
using UnityEngine;

namespace SydaNex.Util{

    public static class WeakGPUDetector
    {
        public static bool IsWeakGPU()
        {
            string gpuName = SystemInfo.graphicsDeviceName;
            Debug.Log("Detected GPU: " + gpuName);

            // Contains is a case-sensitive substring test. The bare "Intel" and "Vega" entries
            // catch any name containing them. The trailing space in "NVIDIA GeForce GT " stops it
            // from matching GTX or GTS names.
            string[] weakGPUList = new[] {
            // intel
            "Intel HD Graphics",
            "Intel UHD Graphics",
            "Intel Iris",
            "Intel",

            // amd
            "AMD Radeon Vega",
            "Vega",
            "AMD Radeon 610M",
            "AMD Radeon 660M",
            "AMD Radeon HD",
            "AMD Radeon R5",
            "AMD Radeon R7",
            "AMD Radeon RX 550",

            // nvidia
            "NVIDIA GeForce MX",
            "NVIDIA GeForce GT ",
            "NVIDIA GeForce GTS",
            "NVIDIA GeForce GTX 460",
            "NVIDIA GeForce GTX 550 Ti",
            "NVIDIA GeForce GTX 650"
        };

            // The first match returns true; entry order does not change the result.
            foreach (string weakGPU in weakGPUList)
            {
                if (gpuName.Contains(weakGPU))
                {
                    Debug.LogWarning("Weak GPU detected: " + gpuName);
                    return true;
                }
            }

            return false;
        }
    }
}
