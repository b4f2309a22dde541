using System;

namespace OMS.ViewModels.Core.Helpers.Interfaces;

public interface ISendNotificationManager
{
    void Info(string message, Guid? replaceIdentifier = null);

    void Success(string message);

    void Warning(string message);

    void Error(string message);
}
