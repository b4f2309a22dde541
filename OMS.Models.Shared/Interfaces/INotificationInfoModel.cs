/*
 * Notification info that takes its name and id from the base interfaces and adds an update date.
 */
using System;

using OMS.Shared.Common.Models;

namespace OMS.Models.Shared.Interfaces;

public interface INotificationInfoModel : INameModel, IIdModel
{
    DateTime UpdateDate { get; set; }
}
