// Stands in for TextMeshPro: a text component with only its alpha. It does not render.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        public float alpha { get; set; }
    }
}
