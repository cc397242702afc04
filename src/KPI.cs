/// <summary>
/// The measured scores: costs, rides, workload and delivery outcomes.
/// </summary>
public enum KPI {
	StaffCost,
	TransportCost,
	ProductionCost,
	Rides,
	Workload,
	NotDelivered,
	DeliveredEarly,
	DeliveredLate
}
