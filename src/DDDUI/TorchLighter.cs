using UnityEngine;
namespace DDDUI
{
    /// <summary>
    /// Holds a list of torch light objects. It does nothing on Start or Update.
    /// </summary>
    public class TorchLighter : MonoBehaviour
    {
        public GameObject[] lights;
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
