/// <summary>
/// A saved state of a navigation variable that can be put back into it.
/// </summary>
public interface IGTNavigationVariableState {
    void ApplyStateToVariable(GTNavigationVariableRoot variable);
}
