# Script of the native SCPI instruction set. The program sets the variable SCPI to its SCPI engine
# and then calls Initialize(SCPI); commands added here are registered before the built-in ones.
def Initialize(scpi):
    pass
