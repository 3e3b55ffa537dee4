// Stand-in for the host application's framework: Syrofen.Calculations.Support (engine exceptions and user notifications). Plain in-memory replacement, not the real host.
using System;
using System.Collections.Generic;

namespace Syrofen.Calculations.Support
{
	public enum UserNotificationLevel
	{
		Fatal,
		Warning,
	}

	public class UserNotification
	{
		public UserNotification(UserNotificationLevel level, string message, int elementId)
		{
			Level = level;
			Message = message;
			ElementId = elementId;
		}

		public UserNotificationLevel Level { get; private set; }
		public string Message { get; private set; }
		public int ElementId { get; private set; }

		public override string ToString()
		{
			return Level + ": " + Message + (ElementId != 0 ? " (element " + ElementId + ")" : string.Empty);
		}
	}

	public class UserNotificationCollection : List<UserNotification>
	{
	}

	public class EngineFatalErrorException : Exception
	{
		public EngineFatalErrorException(string message, UserNotificationCollection notifications) : base(message)
		{
			UserNotifications = notifications ?? new UserNotificationCollection();
		}

		public UserNotificationCollection UserNotifications { get; private set; }
	}

	public class EngineWarningsException : Exception
	{
		public EngineWarningsException(string message, UserNotificationCollection notifications) : base(message)
		{
			UserNotifications = notifications ?? new UserNotificationCollection();
		}

		public UserNotificationCollection UserNotifications { get; private set; }
	}
}
