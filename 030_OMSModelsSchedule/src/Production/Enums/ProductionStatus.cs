namespace OMS.Models.Schedule.Production.Enums{public enum ProductionStatus{NotStarted,InProcess,ReadyToShip}}
