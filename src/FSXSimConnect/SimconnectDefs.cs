using System;

namespace FSXSimConnect
{
    /// <summary>
    /// Priority values can be defined when mapping clients to events.
    /// </summary>
    public enum SIMCONNECT_PRIORITY : uint
    {
        //! Highest priority
        HIGHEST = 1,
        //! Highest (can be masked)
        HIGHEST_MASKABLE = 10000000,
        //! Standard priority (below the internal SimConnect priority)
        STANDARD = 1900000000,
        //! Default priority
        DEFAULT = 2000000000,
        //! Lowest priority
        LOWEST = 4000000000,
    }

    /// <summary>
    /// Priority values for client event-group mapping can be defined without mapping the client to an event.
    /// </summary>
    public enum SIMCONNECT_GROUP_PRIORITY : uint
    {
        //! Highest priority
        HIGHEST = 1,
        //! Highest priority that can be masked
        HIGHEST_MASKABLE = 10000000,
        //! Standard priority
        STANDARD = 1900000000,
        //! Default priority
        DEFAULT = 2000000000,
        //! Lowest priority
        LOWEST = 4000000000,
    }

    /// <summary>
    /// Flags used when transmitting client events.
    /// </summary>
    [Flags]
    public enum SIMCONNECT_EVENT_FLAG
    {
        //! Default flags (unrestricted and unmasked).
        DEFAULT = 0,
        //! Event is referenced with the GroupID is entered as a Priority.
        //!< \see SIMCONNECT_GROUP_PRIORITY_HIGHEST 
        GROUPID_IS_PRIORITY = 0x00000010,

        /// <summary>
        /// Keyboard shortcuts corresponding to the fast repeat timer rate are ignored by the event if set.
        /// </summary>
        FAST_REPEAT_TIMER = 0x00000001,
        /// <summary>
        /// Keyboard shortcuts corresponding to the slow repeat timer rate are ignored by the event if set.
        /// </summary>
        SLOW_REPEAT_TIMER = 0x00000002,
    }

    /// <summary>
    /// Period indicates how often data is to be sent to the client.
    /// </summary>
    public enum SIMCONNECT_PERIOD
    {
        //! Never - the data will not be sent
        NEVER = 0,
        
        /// <summary>
        /// Once - the data will be sent once only, when the SimConnect_RequestDataOnSimObject function or 
        /// SimConnect_RequestDataOnSimObjectType function is called
        /// </summary>
        ONCE = 1,
        
        //! Visual frame - the data is sent for every visual frame
        VISUAL_FRAME = 2,
        
        //! Simulation frame - the data is sent for every simulation frame
        SIM_FRAME = 3,
        
        //! Second - the data is sent once a second
        SECOND = 4,
    }

    /// <summary>
    /// Client data periods are used when using SimConnect_RequestClientData
    /// </summary>
    public enum SIMCONNECT_CLIENT_PERIOD
    {
        //! Never.
        NEVER = 0,
        //! Once.
        ONCE = 1,
        //! Every visual frame.
        VISUAL_FRAME = 2,
        //! Every time the client calls SimConnect_SetClientData.
        ON_SET = 3,
        //! Once a second.
        SECOND = 4
    }
}
