using UnityEngine;


namespace UnityEditor.XCodeEditor
{
}
