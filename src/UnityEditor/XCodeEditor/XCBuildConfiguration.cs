using UnityEditor;
using UnityEngine;

namespace UnityEditor.XCodeEditor
{
}
