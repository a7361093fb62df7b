/*
 * Event data flagging whether an abort was for a limit or an error.
 */
namespace Agilent.SA.MAC.Sequencer {
    public class SequenceAbortedEventArgs : System.EventArgs {
        public bool AbortForLimit { get; set; }
        public bool AbortForError { get; set; }
    }
}
