using Xunit;

// The forms and the game's singletons (MainForm.sMainForm, MetaData, Translator) are shared: run one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
