/// <summary>
/// How GTPerformance paces rendering. The numeric values are what GTSettings stores and offers as
/// radio options ("0", "1", "2").
/// </summary>
public enum GTRenderSpeed {
	MAXIMUM,
	LOW_ADAPTIVE,
	TERRIBLE_ADAPTIVE
}
