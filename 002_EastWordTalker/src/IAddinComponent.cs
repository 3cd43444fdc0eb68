/*
 * COM-visible interface that exposes the reading controls to COM clients: start, stop, step
 * backward or forward, and read the selection or the sentence.
 */
using East.WordTalker.Core;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Windows.Forms;
using WordTalkerResources = East.WordTalker.Properties.Resources;

namespace East.WordTalker
{
	[ComVisible(true)]
	interface IAddinComponent
	{
		void StartReading();

		void StopReading();
		
		void ReadBackward();

		void ReadForward();

		void ReadSelection();

		void ReadSentence();
	}
}
