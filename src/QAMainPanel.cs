/*
 * QA panel type that uses the base debugger panel behaviour unchanged.
 */
using UnityEngine;

public class QAMainPanel : BaseDebuggerUI
{
}
