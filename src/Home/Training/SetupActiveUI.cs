namespace Home.Training
{
    /// <summary>
    /// Delegate that gets a training parameter and a UI type passed as from.
    /// </summary>
    public delegate void SetupActiveUI(TrainingActiveParameter paramter, TrainingDefine.TRAINING_UI_TYPE from);
}
