// Stand-in for the CnControls touch-input asset: the namespace LevelManager's using names.
namespace CnControls { }
